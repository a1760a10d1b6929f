/*
 * Holds read-only descriptive data for a package (id, prefixed name, build, version, platform and
 * edition), set once in the constructor through private setters. The constructor can also record
 * the assembly that called it, depending on a static flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Serialization;

namespace draralor
{
    internal class tdkyh
    {
        private Assembly callingAssembly;
        public Assembly CallingAssembly { get => callingAssembly; private set => callingAssembly = value; }
        private kuoxf id;
        public kuoxf Id
        {
            get => id;
            private set => id = value;
        }
        private string name;
        public string Name
        {
            get => name;
            private set => name = value;
        }
        private int build;
        public int Build
        {
            get => build;
            private set => build = value;
        }
        private string version;
        public string Version
        {
            get => version;
            private set => version = value;
        }
        private string platform;
        public string Platform
        {
            get => platform;
            private set => platform = value;
        }
        private xcqkq edition;
        public xcqkq Edition
        {
            get => edition;
            private set => edition = value;
        }

        public tdkyh(kuoxf id, string name, int build, string version, string platform, xcqkq edition)
        {
            // When vcxwq.drptj is true this step is skipped and CallingAssembly stays null;
            // otherwise it holds the assembly of the code that invoked this constructor.
            if (!vcxwq.drptj)
                CallingAssembly = Assembly.GetCallingAssembly();
            Id = id;
            // The stored name always carries a fixed prefix ending in a dot, and ToString returns
            // this prefixed form, not the argument as passed.
            Name = "Rebex." + name;
            Version = version;
            Platform = platform;
            Edition = edition;
            Build = build;
        }

        public override string ToString() => Name;
    }
}
