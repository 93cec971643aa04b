// Stand-in for the Ink runtime that hands the work to inkjs (ink.js run inside Jint).
using System.Collections.Generic;
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
    public class Story
    {
        private readonly JsValue story;

        public VariablesState variablesState { get; private set; }

        public Story(string json)
        {
            story = InkJs.Engine.Construct(InkJs.Engine.Evaluate("inkjs.Story"), json.TrimStart('\uFEFF'));
            variablesState = new VariablesState(story);
        }

        public bool canContinue => story.Get("canContinue").AsBoolean();

        public string Continue()
        {
            return InkJs.Call(story, "Continue").AsString();
        }

        /// <summary>
        /// The current line's tags, as a new list on each call.
        /// </summary>
        public List<string> currentTags
        {
            get
            {
                var tags = new List<string>();
                foreach (JsValue tag in story.Get("currentTags").AsArray())
                {
                    tags.Add(tag.AsString());
                }
                return tags;
            }
        }

        public List<Choice> currentChoices
        {
            get
            {
                var choices = new List<Choice>();
                foreach (JsValue choice in story.Get("currentChoices").AsArray())
                {
                    // Each Choice here gets only its text, while ink's own choices also carry
                    // their index and other fields.
                    choices.Add(new Choice { text = choice.Get("text").AsString() });
                }
                return choices;
            }
        }

        public void ChooseChoiceIndex(int choiceIdx)
        {
            InkJs.Call(story, "ChooseChoiceIndex", choiceIdx);
        }
    }
}
