/*
 * Names a caret side: None, Left or Right, numbered 0 to 2.
 */
using UnityEngine;


namespace TMPro
{
    public enum CaretPosition { None = 0, Left = 1, Right = 2 }
}
