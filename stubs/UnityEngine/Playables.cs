// A stand-in for the Unity engine's Playables and Timeline: a director plays a timeline's tracks,
// building each track's mixer with its clips as inputs, weighting the clips that the time is in,
// calling the mixer's ProcessFrame with the track's binding each frame, and firing the timeline's
// signals as the time passes them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public interface IPlayableBehaviour { }

    public class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        /// <summary>
        /// Unity's PlayableBehaviour also has callbacks such as OnBehaviourPlay, OnBehaviourPause
        /// and PrepareFrame, but this stub has only ProcessFrame, and its director calls it only on
        /// each track's mixer.
        /// </summary>
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public object Clone() => MemberwiseClone();
    }

    public struct FrameData
    {
        public float deltaTime;
        public float weight;
    }

    internal class PlayableNode
    {
        public double speed = 1;
        public readonly List<Playable> inputs = new List<Playable>();
        public readonly List<float> weights = new List<float>();
        public IPlayableBehaviour behaviour;
    }

    public struct Playable
    {
        internal PlayableNode node;
        public static Playable Null => default;

        internal static Playable Make(int inputCount, IPlayableBehaviour behaviour)
        {
            Playable playable = new Playable { node = new PlayableNode { behaviour = behaviour } };
            for (int i = 0; i < inputCount; i++) playable.ConnectInput(i, Null);
            return playable;
        }

        public int GetInputCount() => node?.inputs.Count ?? 0;
        public Playable GetInput(int index) => node.inputs[index];
        public float GetInputWeight(int index) => node.weights[index];
        public void SetInputWeight(int index, float weight) => node.weights[index] = weight;
        public double GetSpeed() => node?.speed ?? 0;
        public void SetSpeed(double speed)
        {
            if (node != null) node.speed = speed;
        }

        public void ConnectInput(int index, Playable input)
        {
            while (node.inputs.Count <= index)
            {
                node.inputs.Add(Null);
                node.weights.Add(0);
            }
            node.inputs[index] = input;
        }
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        private Playable playable;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T> { playable = Playable.Make(inputCount, new T()) };

        // Like Unity's, the template is copied.
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) =>
            new ScriptPlayable<T> { playable = Playable.Make(inputCount, template is ICloneable c ? (T)c.Clone() : new T()) };

        public T GetBehaviour() => (T)playable.node.behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => playable.playable;

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (!(playable.node?.behaviour is T)) throw new InvalidCastException("Playable is not a ScriptPlayable<" + typeof(T).Name + ">");
            return new ScriptPlayable<T> { playable = playable };
        }
    }

    public struct PlayableGraph
    {
        internal Playable root;
        /// <summary>
        /// The index is ignored, so every index gives the one root; Unity's graph returns the root
        /// playable at that index.
        /// </summary>
        public Playable GetRootPlayable(int index) => root;
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public double time;
        private readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        private readonly List<(TrackAsset track, Playable mixer)> mixers = new List<(TrackAsset, Playable)>();

        public PlayState state { get; private set; }
        public PlayableGraph playableGraph { get; private set; }

        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;

        public void Play()
        {
            if (state == PlayState.Playing) return;
            TimelineAsset timeline = (TimelineAsset)playableAsset;
            PlayableGraph graph = new PlayableGraph();
            graph.root = Playable.Make(0, null);
            mixers.Clear();
            foreach (TrackAsset track in timeline.tracks)
            {
                Playable mixer = track.CreateTrackMixer(graph, gameObject, track.clips.Count);
                for (int i = 0; i < track.clips.Count; i++) mixer.ConnectInput(i, track.clips[i].asset.CreatePlayable(graph, gameObject));
                graph.root.ConnectInput(mixers.Count, mixer);
                mixers.Add((track, mixer));
            }
            playableGraph = graph;
            time = 0;
            state = PlayState.Playing;
        }

        public void Stop()
        {
            state = PlayState.Paused;
            playableGraph = new PlayableGraph();
            time = 0;
        }

        private void Update()
        {
            if (state != PlayState.Playing) return;
            TimelineAsset timeline = (TimelineAsset)playableAsset;
            double before = time;
            time += Time.deltaTime * playableGraph.root.GetSpeed();
            foreach ((TrackAsset track, Playable mixer) in mixers)
            {
                // A clip's weight is 1 while the time is inside its span and 0 outside, with its
                // end counting as outside, so clips never ease or blend as Timeline's mixing does.
                for (int i = 0; i < track.clips.Count; i++)
                    mixer.SetInputWeight(i, time >= track.clips[i].start && time < track.clips[i].end ? 1 : 0);
                bindings.TryGetValue(track, out Object binding);
                ((PlayableBehaviour)mixer.node.behaviour).ProcessFrame(mixer, new FrameData { deltaTime = Time.deltaTime, weight = 1 }, binding);
            }
            // The emitter's own reaction is invoked directly; in Unity an emitter names a signal
            // asset, and a SignalReceiver on the bound object reacts to it.
            foreach (SignalEmitter signal in timeline.signals.Where(s => s.time > before && s.time <= time)) signal.reaction.Invoke();
            if (time >= timeline.duration) Stop();
        }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    public class TimelineClip
    {
        public double start, duration;
        public PlayableAsset asset;
        public double end => start + duration;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        public List<TimelineClip> clips = new List<TimelineClip>();

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Make(inputCount, new PlayableBehaviour());
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }

    /// <summary>A signal on the timeline: at its time the director fires its reaction.</summary>
    public class SignalEmitter
    {
        public double time;
        public UnityEvent reaction = new UnityEvent();
    }

    public class TimelineAsset : PlayableAsset
    {
        public List<TrackAsset> tracks = new List<TrackAsset>();
        public List<SignalEmitter> signals = new List<SignalEmitter>();

        public double duration => tracks.SelectMany(t => t.clips).Select(c => c.end).Concat(signals.Select(s => s.time)).DefaultIfEmpty(0).Max();
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }
}
