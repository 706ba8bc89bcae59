/*
 * Pairs any enum value with a separate display Name string.
 */
namespace Zennevia.Support
{
    using System;

    public class EnumViewModel
    {
        public Enum Enum { get; set; }
        public string Name { get; set; }
    }
}
