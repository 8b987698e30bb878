/*
 * Shows a hint sprite that spins and fades in and out twice, then marks the game as ready for the
 * next hint and destroys itself. Start caches the renderer and transform before PlayEffect uses
 * them.
 */
using DG.Tweening;
using UnityEngine;

public class HintRotate : MonoBehaviour
{
    private SpriteRenderer _renderer;
    private Transform _tranform;
    // Start is called before the first frame update
    void Start()
    {
        _renderer = gameObject.GetComponent<SpriteRenderer>();
        _tranform = gameObject.transform;
        PlayEffect();
    }

    public void PlayEffect()
    {
        Sequence animationHint = DOTween.Sequence();
        // The rotation loops forever, adding 360 degrees every 2.5 seconds at constant speed, so
        // it has to be killed by hand when the fade ends.
        Tweener animRotate = _tranform.DORotate(new Vector3(0, 0, 360), 2.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
       
        
        // One pass fades in over 0.5 s, holds for 1 s (fading to the alpha it already has), fades
        // out over 0.3 s and waits 0.2 s at zero, 2.0 s in all. Two loops give 4.0 s before
        // OnComplete.
        animationHint.Append(_renderer.DOFade(1f, 0.5f))
            .Append(_renderer.DOFade(1f, 1f))
            .Append(_renderer.DOFade(0f, 0.3f)).Append(_renderer.DOFade(0f, 0.2f))
            .SetLoops(2, LoopType.Restart).OnComplete(() => {
                // Killing the endless rotation first stops it from outliving the object that is
                // about to be destroyed.
                animRotate.Kill();
                if (GameController.instance)
                {
                    GameController.instance.isWaitingForNextHint = true;
                }
                // When a GameLogicController exists, the flag is set on BoardLogic.instance.
                if (GameLogicController.instance)
                {
                    BoardLogic.instance.isWaitingForNextHint = true;
                }
                
                Destroy(this.gameObject);
                return;
            }).Play();
    }
}
