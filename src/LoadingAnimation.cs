using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    /// <summary>
    /// Grows the logo in.
    /// </summary>
    public void Animation()
    {
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeInBack);
    }
}
