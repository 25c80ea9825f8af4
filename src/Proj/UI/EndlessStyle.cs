/*
 * Names two colour slots of an endless style: background and title.
 */
namespace Game.Proj.UI
{
    public enum EndlessStyle
    {
        BackColor,
        TitleColor,
    }
}
