// Stand-in for the 2D Toolkit sprite attachment of a Spine skeleton (tk2dSpineAttachment): keeps the
// sprite set on it.
using UnityEngine;

public class tk2dSpineAttachment : MonoBehaviour
{
    public tk2dBaseSprite sprite;
}
