using System;

namespace Code.Infrastructure.Generators
{
    /// <summary> Marks a config asset type with the folder its assets are loaded from. </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
        public string Path { get; }
        public bool IsList { get; }

        public ConfigAttribute(string path, bool isList)
        {
            Path = path;
            IsList = isList;
        }
    }
}
