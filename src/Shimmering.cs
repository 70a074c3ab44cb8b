/*
 * Makes the child sprites flicker while the title or win view is shown. Each sprite's alpha swings
 * on a sine wave between its starting alpha and that value plus 0.1, and each sprite has its own
 * random phase offset.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.View;
using UnityEngine;

public class Shimmering : MonoBehaviour
{
    public float apmlidute;
    private float currentAngle;
    public float changeSpeed = 0.1f;
    /// <summary>
    /// Filled once in Start, so children added later are not animated.
    /// </summary>
    private List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    private readonly Dictionary<SpriteRenderer, float> alphas = new Dictionary<SpriteRenderer, float>();
    private readonly Dictionary<SpriteRenderer, float> angles = new Dictionary<SpriteRenderer, float>();

    // Use this for initialization
    void Start()
    {
        sprites = transform.GetComponentsInChildren<SpriteRenderer>().ToList();
        sprites.ForEach(sprite =>  alphas.Add(sprite,sprite.color.a ));
        sprites.ForEach(sprite => angles.Add(sprite, Random.Range(0,180)));
    }

    private void FixedUpdate()
    {
        if(!Views.titleViewHandler.IsVisible && !Views.winViewHandler.IsVisible)return;
        foreach (var spr in sprites)
        {
            ChangeAlpha(spr);
        }
    }

    void ChangeAlpha(SpriteRenderer spr)
    {
        // The angle is shared and grows once per sprite per step, so more sprites make the wave
        // move faster.
        currentAngle += changeSpeed;
        float sinus = Mathf.Sin(Mathf.PI/180*(currentAngle + angles[spr]));
        // The sine value is mapped from the range −1..1 to 0..0.1 and added to the base alpha. A
        // base of 0.5 with a sine of 1 gives an alpha of 0.6.
        sinus =  alphas[spr] +((sinus + 1f) / 2)/10f;
        var col  = spr.color;
        col.a = sinus;
        spr.color = col;
    }
}
