/*
 * Supplies piece sprites by index from the shared Map10212 sprite list.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Manager;

namespace Game.Proj.Game {
public class SquarePingTu : FKPingTu
{
    protected override Sprite GetSprite(int index)
    {
        return Map10212.Mapinstance().GetSprite(index);
    }
}
}
