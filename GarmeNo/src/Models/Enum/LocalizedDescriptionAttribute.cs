/*
 * Attribute that localizes its name inside the constructor, so Name holds the text returned at the
 * moment reflection builds the attribute instance.
 */
using GarmeNo.Helpers;
using System;

namespace GarmeNo.Models.Enum
{
    public class LocalizedDescriptionAttribute : Attribute
    {
        public string Name { get; private set; }
        public LocalizedDescriptionAttribute(string name)
        {
            Name = LanguageExtension.Localize(name);
        }
    }
}
