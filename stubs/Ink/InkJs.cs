// Stand-in for the Ink runtime that hands the work to inkjs (ink.js run inside Jint).
using System;
using System.IO;
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
    /// <summary>
    /// The one Jint engine, made on first use, with inkjs loaded from ink.js beside the assembly.
    /// </summary>
    internal static class InkJs
    {
        private static Engine engine;

        public static Engine Engine
        {
            get
            {
                if (engine == null)
                {
                    var e = new Engine();
                    // inkjs writes warnings to console, which Jint does not provide.
                    e.SetValue("__log", new Action<string>(Console.Error.WriteLine));
                    e.Execute("var console = { warn: function (m) { __log(String(m)); }, error: function (m) { __log(String(m)); } };");
                    // ink.js is a UMD bundle: with no module loader present it sets globalThis.inkjs.
                    e.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ink.js")));
                    engine = e;
                }
                return engine;
            }
        }

        public static JsValue Call(JsValue target, string method, params object[] args)
        {
            return Engine.Invoke(target.Get(method), target, args);
        }
    }
}
