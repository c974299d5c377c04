// Stand-in for Unity's UnityEngine.Playables: a director that plays a timeline asset whose duration the host sets.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableAsset : ScriptableObject
    {
        public double duration;
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public PlayState state;
        public PlayableGraph playableGraph = new PlayableGraph();

        // Playing builds a new graph for the current asset; without an asset nothing plays.
        public void Play()
        {
            if (playableAsset == null) return;
            playableGraph = new PlayableGraph { root = new Playable { asset = playableAsset } };
            state = PlayState.Playing;
        }
    }

    public class PlayableGraph
    {
        internal Playable root = new Playable();

        public Playable GetRootPlayable(int index) => root;
    }

    public class Playable
    {
        internal PlayableAsset asset;
        double speed = 1;

        public bool IsValid() => asset != null;
        public double GetDuration() => asset.duration;
        public double GetSpeed() => speed;
        public void SetSpeed(double value) => speed = value;
    }
}
