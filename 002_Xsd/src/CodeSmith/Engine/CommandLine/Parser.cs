using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace CodeSmith.Engine.CommandLine
{
    public static class Parser
    {
        /// <summary>
        /// Fills the destination's string fields marked with ArgumentAttribute from the arguments:
        /// /name:value (or /name) for an option, the plain argument for the field without a name. Every such
        /// field must be given. Returns false, after saying why, when the arguments do not fit.
        /// </summary>
        public static bool ParseArguments(string[] args, object destination)
        {
            FieldInfo[] fields = destination.GetType().GetFields();
            foreach (string arg in args)
            {
                // An absolute path such as /tmp/a.xsd is no option: an option's name is one word.
                Match option = Regex.Match(arg, @"^/(\w+)(?::(.*))?$");
                string name = option.Success ? option.Groups[1].Value : null;
                string value = !option.Success ? arg : option.Groups[2].Success ? option.Groups[2].Value : null;

                FieldInfo field = Array.Find(fields, delegate(FieldInfo f)
                {
                    ArgumentAttribute attribute = GetAttribute(f);
                    return attribute != null && string.Equals(attribute.ShortName, name, StringComparison.OrdinalIgnoreCase);
                });
                if (field == null)
                {
                    System.Console.WriteLine("Unknown argument: {0}", arg);
                    return false;
                }
                field.SetValue(destination, value);
            }

            foreach (FieldInfo field in fields)
            {
                ArgumentAttribute attribute = GetAttribute(field);
                if (attribute != null && string.IsNullOrEmpty((string)field.GetValue(destination)))
                {
                    System.Console.WriteLine("Missing argument: {0}", GetForm(field, attribute));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists each argument of the type, its form and what it is for, a line each.
        /// </summary>
        public static string ArgumentsUsage(Type argumentType)
        {
            StringBuilder usage = new StringBuilder();
            foreach (FieldInfo field in argumentType.GetFields())
            {
                ArgumentAttribute attribute = GetAttribute(field);
                if (attribute != null)
                    usage.AppendFormat("  {0,-16} {1}", GetForm(field, attribute), attribute.Description).AppendLine();
            }
            return usage.ToString();
        }

        private static ArgumentAttribute GetAttribute(FieldInfo field)
        {
            return (ArgumentAttribute)Attribute.GetCustomAttribute(field, typeof(ArgumentAttribute));
        }

        private static string GetForm(FieldInfo field, ArgumentAttribute attribute)
        {
            string value = "<" + field.Name.ToLower() + ">";
            return attribute.ShortName == null ? value : "/" + attribute.ShortName + ":" + value;
        }
    }
}
