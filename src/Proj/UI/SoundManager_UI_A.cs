/*
 * Sound manager subclass whose LoadSounds override only calls the base implementation.
 */
using Game.Proj.Manager;

namespace Game.Proj.UI
{
    public class SoundManager_UI_A : SoundManager
    {
        protected override void LoadSounds()
        {
            base.LoadSounds();
        }
    }
}
