/*
 * Two static AI mistake rates on a component with no behaviour.
 */
using UnityEngine;

namespace AI
{
    public class AIController : MonoBehaviour
    {
        public static float DefaultAiMistakeRate;
        public static float MinAiMistakeRate;
    }
}
