/*
 * Component with no members; a test only checks it is present.
 */
using UnityEngine;

namespace GameUI
{
    public class DetectText : MonoBehaviour
    {
    }
}
