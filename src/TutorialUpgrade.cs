/*
 * Holds one static flag, isTutorial, which is false until some code sets it.
 */
using UnityEngine;

namespace GS
{
    public class TutorialUpgrade : MonoBehaviour
    {
        public static bool isTutorial;
    }
}
