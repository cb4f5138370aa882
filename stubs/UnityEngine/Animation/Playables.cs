// Stand-in for UnityEngine.Playables (PlayableDirector, PlayableAsset, PlayState, DirectorWrapMode) (Unity engine): play state kept, no timeline evaluated.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing, Delayed }
    public enum DirectorWrapMode { Hold, Loop, None }

    public class PlayableAsset : ScriptableObject { }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public double initialTime { get; set; }
        public double time { get; set; }
        public PlayState state { get; private set; }

        /// <summary>
        /// time never advances while Playing here; Unity's director moves it on each frame.
        /// </summary>
        public void Play() { time = initialTime; state = PlayState.Playing; }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Pause() { state = PlayState.Paused; }
        public void Stop() { time = initialTime; state = PlayState.Paused; }
    }
}
