namespace Code.Game.Entities
{
    /// <summary> Equal by value; logs as the entity's name. </summary>
    public readonly struct EntityId
    {
        public readonly string Name;
        public EntityId(string name) => Name = name;
        public override string ToString() => Name;
    }
}
