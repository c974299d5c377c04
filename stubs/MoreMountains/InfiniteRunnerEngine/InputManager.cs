// Replacement of the Infinite Runner Engine asset's InputManager: passes the player's actions to the run's characters.
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class InputManager : Singleton<InputManager>
    {
        public virtual void MainActionButtonDown()
        {
            foreach (PlayableCharacter character in Singleton<LevelManager>.Instance.CurrentPlayableCharacters)
            {
                character.MainActionStart();
            }
        }

        public virtual void UpButtonDown()
        {
            foreach (PlayableCharacter character in Singleton<LevelManager>.Instance.CurrentPlayableCharacters)
            {
                character.UpStart();
            }
        }

        public virtual void DownButtonDown()
        {
            foreach (PlayableCharacter character in Singleton<LevelManager>.Instance.CurrentPlayableCharacters)
            {
                character.DownStart();
            }
        }

        public virtual void LeftButtonDown()
        {
            foreach (PlayableCharacter character in Singleton<LevelManager>.Instance.CurrentPlayableCharacters)
            {
                character.LeftStart();
            }
        }

        public virtual void RightButtonDown()
        {
            foreach (PlayableCharacter character in Singleton<LevelManager>.Instance.CurrentPlayableCharacters)
            {
                character.RightStart();
            }
        }
    }
}
