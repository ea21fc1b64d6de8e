using System;

namespace CodeSmith.Engine.CommandLine
{
    /// <summary>
    /// Marks a field that the Parser fills and lists in the usage help.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArgumentAttribute : Attribute
    {
        private string shortName;
        private string description;

        /// <param name="shortName">The option's name, as in /o:value; null for the argument given without a slash.</param>
        /// <param name="description">What the argument is for.</param>
        public ArgumentAttribute(string shortName, string description)
        {
            this.shortName = shortName;
            this.description = description;
        }

        public string ShortName
        {
            get { return shortName; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
