// Stand-in for the Ink runtime that hands the work to inkjs (ink.js run inside Jint).
namespace Ink.Runtime
{
    public class Choice
    {
        public string text { get; set; }
    }
}
