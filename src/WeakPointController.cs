/*
 * Drives one tappable weak-point icon on a raid boss: it starts hidden and inert, and callers add
 * its show or hide tweens to their own HOTween sequence. The Affinity setter picks the sprite,
 * reshapes the icon's width and tints child particles. Hit records itself on the enemy, plays a
 * burst-and-fade sequence, and then deactivates the object. startScale is the resting size that
 * every animation scales from.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class WeakPointController : MonoBehaviour
{
    public UISprite icon;

    public bool hittable;
    
    private Vector3 startScale;

    private EnemyRaidBossController _enemy;
    public EnemyRaidBossController Enemy {
        
        get {
            
            return _enemy;
        }
        
        set {
            
            _enemy = value;
        }
    }

    private Affinity _affinity;
    public Affinity Affinity {
        get {
            return _affinity;
        }
        set {
            _affinity = value;
            SetAffinityValues();
        }
    }
    
    /// <summary>
    /// Icon is transparent with collider off, so it cannot be tapped until SetEnabled(true).
    /// </summary>
    private void Awake()
    {
        hittable = false;
        startScale = icon.transform.localScale;
        collider.enabled = false;
        icon.color = new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Only inserts tweens; the caller plays the sequence. With duration 1, from 0 to 0.5 it fades
    /// in and grows from quarter size to 1.75x, and from 0.5 to 1 it settles back to 1x.
    /// </summary>
    public void AddShowAnimation(float offset, float duration, Sequence sequence)
    {
        icon.color = new Color(1f, 1f, 1f, 0f);
        icon.transform.localScale = startScale / 4f;
        sequence.Insert(offset, HOTween.To(icon, duration / 2f, "color", new Color(1f, 1f, 1f, 1f)));
        sequence.Insert(offset, HOTween.To(icon.transform, duration / 2f, new TweenParms().Prop("localScale", startScale * 1.75f).Ease(EaseType.EaseOutQuad)));
        sequence.Insert(offset + duration / 2f, HOTween.To(icon.transform, duration / 2f, new TweenParms().Prop("localScale", startScale).Ease(EaseType.EaseInOutQuad)));
    }
    
    /// <summary>
    /// Swells to 1.25x in the first half, then shrinks to quarter size while fading out in the
    /// second half.
    /// </summary>
    public void AddHideAnimation(float offset, float duration, Sequence sequence)
    {
        sequence.Insert(offset, HOTween.To(icon.transform, duration / 2f, new TweenParms().Prop("localScale", startScale * 1.25f)));
        sequence.Insert(offset + duration / 2f, HOTween.To(icon.transform, duration / 2f, new TweenParms().Prop("localScale", startScale / 4f).Ease(EaseType.EaseInQuad)));
        sequence.Insert(offset + duration / 2f, HOTween.To(icon, duration / 2f, "color", new Color(1f, 1f, 1f, 0f)));
    }

    public void Hit()
    {
        // Requires Enemy to have been assigned, or this throws.
        _enemy.hitWeakPoint = this;
        StartCoroutine(HitCoroutine());
    }
    
    private IEnumerator HitCoroutine()
    {
        hittable = false;

        icon.color = new Color(1f, 1f, 1f, 0f);
        icon.transform.localScale = startScale;
        
        // Timeline: 0 to 0.15 grow to 3x, 0.15 to 0.55 ease to 1.5x, 1.25 to 1.45 grow to 2.5x
        // while fading out.
        Sequence sequence = AnimationFactory.Shake(icon.transform, 1f, 40f, new Vector3(0, 0, 0f), new Vector3(0, 0, 12f));
        
        sequence.Insert(0f, HOTween.To(icon, 0.2f, "color", new Color(1f, 1f, 1f, 1f)));
        
        sequence.Insert(0f, HOTween.To(icon.transform, 0.15f, new TweenParms().Prop("localScale", startScale * 3f).Ease(EaseType.EaseOutQuad)));
        sequence.Insert(0.15f, HOTween.To(icon.transform, 0.4f, new TweenParms().Prop("localScale", startScale * 1.5f).Ease(EaseType.EaseInOutQuad)));
        
        sequence.Insert(1.25f, HOTween.To(icon.transform, 0.2f, new TweenParms().Prop("localScale", startScale * 2.5f).Ease(EaseType.EaseInQuad)));
        sequence.Insert(1.25f, HOTween.To(icon, 0.2f, "color", new Color(1f, 1f, 1f, 0f)));
        
        sequence.Play();

        yield return StartCoroutine(sequence.WaitForCompletion());
        
        // Runs only after the sequence finishes, so the object stays visible for the whole effect.
        SetEnabled(false);
    }
    
    public void SetEnabled(bool enabled)
    {
        gameObject.SetActiveRecursively(enabled);
        collider.enabled = enabled;
        hittable = enabled;
    }
    
    private void SetAffinityValues()
    {
        float sizeMultiplier = 1f;
        switch (_affinity) {
            case Affinity.Water:
                icon.spriteName = "affinity_icon_water_v3";
                sizeMultiplier = 0.92f;
                break;
            case Affinity.Death:
                icon.spriteName = "affinity_icon_death_v3";
                sizeMultiplier = 0.75f;
                break;
            case Affinity.Earth:
                icon.spriteName = "affinity_icon_earth_v3";
                sizeMultiplier = 1.08f;
                break;
            case Affinity.Fire:
                icon.spriteName = "affinity_icon_fire_v3";
                sizeMultiplier = 0.66f;
                break;
            case Affinity.Neutral:
                icon.spriteName = "affinity_icon_neutral_v3";
                break;
        }
        
        // Width is rebuilt from height, so repeated affinity changes don't compound; with y = 1,
        // Fire gives (0.66, 1, z). Unlisted affinities keep multiplier 1 and the previous sprite.
        startScale = new Vector3(startScale.y * sizeMultiplier, startScale.y, startScale.z);
        icon.transform.localScale = startScale;
        
        Color color = CardDataModel.ColorForAffinity(_affinity);
        // Passing true includes inactive children, so particles get tinted even while the object
        // is hidden.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem system in particles) {
            system.startColor = color;
        }
    }
}
