using UnityEngine;

namespace GS
{
    public class TutorialMap : MonoBehaviour
    {
        public static TutorialMap instance;
        public GameObject[] steps;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Shows that step's object and hides the others.
        /// </summary>
        public void SetStep(int step)
        {
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i].SetActive(i == step);
            }
        }
    }
}
