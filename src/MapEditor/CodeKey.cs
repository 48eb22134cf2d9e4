/*
 * Pairs a string key with a path, both freely settable.
 */
using System;

namespace MapEditor
{
    public class CodeKey
    {
        public String Key { get; set; }
        public String Path { get; set; }
    }
}
