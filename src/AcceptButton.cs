/*
 * Shows one of two serialized sprites on an assigned UI Image, picked by the integer passed to
 * Set.
 */
using UnityEngine;
using UnityEngine.UI;

public class AcceptButton : MonoBehaviour
{
    [SerializeField]
    private Sprite _acceptedSprite;
    [SerializeField]
    private Sprite _hiredSprite;

    [SerializeField]
    private Image _spriteRenderer;
    
    public void Set(int i)
    {
        // Only zero selects the accepted sprite; every other value, negatives included, selects
        // the hired sprite.
        if(i == 0)
        {
            _spriteRenderer.sprite = _acceptedSprite;
        }
        else
        {
            _spriteRenderer.sprite = _hiredSprite;
        }
    }
}
