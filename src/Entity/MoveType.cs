/*
 * Two directions, Up and Down, for moving an item.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 移动类型
    /// </summary>
    public enum MoveType
    {
        Up,

        Down
    }
}
