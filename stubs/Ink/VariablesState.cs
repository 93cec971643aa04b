// Stand-in for the Ink runtime that hands the work to inkjs (ink.js run inside Jint).
using System.Collections;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using Jint.Runtime.Interop;

namespace Ink.Runtime
{
    /// <summary>
    /// The story's global variables.
    /// </summary>
    public class VariablesState : IEnumerable<string>
    {
        public delegate void VariableChanged(string variableName, Object newValue);

        /// <summary>
        /// Fires when a global changes, whether the story or the code changed it.
        /// </summary>
        public event VariableChanged variableChangedEvent;

        private readonly JsValue story;

        internal VariablesState(JsValue story)
        {
            this.story = story;
            var callback = new ClrFunction(InkJs.Engine, "variableChanged", (thisObj, args) =>
            {
                variableChangedEvent?.Invoke(args[0].AsString(), Object.Wrap(args[1]));
                return JsValue.Undefined;
            });
            InkJs.Call(state, "ObserveVariableChange", callback);
        }

        private JsValue state => story.Get("variablesState");

        /// <summary>
        /// A global's plain value (string, int, float or bool), or null for an unknown name.
        /// </summary>
        public object this[string variableName]
        {
            get
            {
                Object obj = GetVariableWithName(variableName);
                if (!obj)
                {
                    return null;
                }
                JsValue plain = obj.value.Get("valueObject");
                if (plain.IsNumber())
                {
                    // ink's ValueType: 0 is Int, 1 is Float.
                    return obj.value.Get("valueType").AsNumber() == 1 ? (float)plain.AsNumber() : (object)(int)plain.AsNumber();
                }
                return plain.ToObject();
            }
            set
            {
                InkJs.Call(state, "$", variableName, value);
            }
        }

        public Object GetVariableWithName(string name)
        {
            return Object.Wrap(InkJs.Call(state, "GetVariableWithName", name));
        }

        public void SetGlobal(string variableName, Object value)
        {
            InkJs.Call(state, "SetGlobal", variableName, value.value);
        }

        public IEnumerator<string> GetEnumerator()
        {
            var names = new List<string>();
            foreach (JsValue name in InkJs.Engine.Invoke(InkJs.Engine.Evaluate("(vs) => Array.from(vs._globalVariables.keys())"), state).AsArray())
            {
                names.Add(name.AsString());
            }
            return names.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
