// Stand-in for Cysharp's UniTask (Cysharp.Threading.Tasks): async return types built on
// System.Threading.Tasks. Awaiting captures no SynchronizationContext, so continuations run on the
// thread that completes them: the stand-in's player loop, which resumes UniTask.Yield.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Update }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task _task;
        public UniTask(Task task) => _task = task;
        public static UniTask CompletedTask => new(Task.CompletedTask);
        /// <summary>
        /// Because it wraps a Task, this struct can be awaited more than once, which Cysharp's
        /// UniTask does not allow.
        /// </summary>
        public ConfiguredTaskAwaitable.ConfiguredTaskAwaiter GetAwaiter() => _task.ConfigureAwait(false).GetAwaiter();

        /// <summary> Resumes on the next frame; throws OperationCanceledException if ct is cancelled by then. </summary>
        public static UniTask Yield(PlayerLoopTiming timing, CancellationToken ct)
        {
            // The timing argument is ignored here; Cysharp's Yield resumes in the player loop
            // phase that the argument names.
            var source = new TaskCompletionSource();
            PlayerLoop.Next(() =>
            {
                if (ct.IsCancellationRequested) source.SetCanceled(ct);
                else source.SetResult();
            });
            return new UniTask(source.Task);
        }

        /// <summary> Ends as cancelled at the moment ct is cancelled, or as this task ends. </summary>
        public UniTask AttachExternalCancellation(CancellationToken ct)
        {
            var source = new TaskCompletionSource();
            ct.Register(() => source.TrySetCanceled(ct));
            _task.ContinueWith(x => source.TrySetFromTask(x), TaskContinuationOptions.ExecuteSynchronously);
            return new UniTask(source.Task);
        }

        /// <summary> Logs a failure other than cancellation. </summary>
        public void Forget() => _task.ContinueWith(x => Debug.Log(x.Exception.InnerException),
            TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> _task;
        public UniTask(Task<T> task) => _task = task;
        public ConfiguredTaskAwaitable<T>.ConfiguredTaskAwaiter GetAwaiter() => _task.ConfigureAwait(false).GetAwaiter();
    }

    public struct UniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;
        public static UniTaskMethodBuilder Create() => new() { _builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct UniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> _builder;
        public static UniTaskMethodBuilder<T> Create() => new() { _builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => _builder.SetResult(result);
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
