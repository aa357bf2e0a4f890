/*
 * Base Unity component for the on-screen view of a board object. SetBoardObject builds a child
 * container and instantiates the effects collection under it. It then links the subclass to its
 * BoardObject through SetBoardObjectSub, registers the view on the tile at the object's position,
 * and binds every effect and effect player to this view. The renderer helpers control visibility,
 * opacity and dissolve through the "_Opacity" and "_Dissolve" material properties, and some of
 * them also notify the ailment visualizer.
 */
using LinqExtensions;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseVisualBoardObject : MonoBehaviour
{
    public string identifier;

    [HideInInspector]
    public List<EffectsSettings> effectSettings;

    public Renderer[] renderers;

    public bool visible;

    public VisualObjectEffectPlayer[] effectPlayers;

    public EffectsCollectionLoader effectCollection;

    GameObject effectCollectionParent;

    public EffectsEvent latestEffectsEvent;

    public delegate void VectorEvent(Vector2 vector);

    public event VectorEvent onSharedPositionOffsetChanged;

    Vector2 sharedPositionOffset;

    /// <summary>
    /// The setter keeps only x and z as the 2D offset, raises onSharedPositionOffsetChanged and
    /// queues a move adjustment animation. While GetBoardObject returns null, it returns without
    /// storing anything.
    /// </summary>
    public Vector3 SharedPositionOffset
    {
        get { return sharedPositionOffset; }
        set
        {
            BoardObject boardObject = GetBoardObject();
            if (boardObject == null)
            {
                return;
            }

            Vector2 offset = new Vector2(value.x, value.z);

            sharedPositionOffset = offset;
            onSharedPositionOffsetChanged?.Invoke(offset);

            EffectsEvent effectsEvent = EffectsEvent.Move(boardObject, false);
            SingleSceneSingleton<BoardManager>.Instance.AnimationCollector.AddAdjustmentAnimation(effectsEvent);
        }
    }

    [HideInInspector]
    public bool usedOutsideGame;

    VisualTile currentVisualTile;

    [HideInInspector]
    public float heightOffset;

    protected BaseVisualBoardObject()
    {
    }

    /// <summary>
    /// The base case matches no sudden-death identifier, and subclasses override it to opt in.
    /// </summary>
    public virtual bool Matches(SuddenDeathIdentifier suddenDeathIdentifier)
    {
        return false;
    }

    /// <summary>
    /// The setter keeps each tile's standingVisualBoardObjects list in step: it removes this view
    /// from the old tile and adds it to the new one. A null on either side skips that step.
    /// </summary>
    public VisualTile CurrentVisualTile
    {
        get => currentVisualTile;
        set
        {
            if (currentVisualTile != null)
            {
                currentVisualTile.standingVisualBoardObjects.Remove(this);
            }
            if (value != null)
            {
                value.standingVisualBoardObjects.Add(this);
            }
            currentVisualTile = value;
        }
    }

    public abstract bool Matches<T>(T enumType);

    public abstract bool Matches(BoardObject boardObject);

    /// <summary>
    /// This is for the sub transform stuff.
    /// </summary>
    public void SetBoardObject(BoardObject boardObject)
    {
        effectCollectionParent = new GameObject();
        effectCollectionParent.transform.parent = transform;
        effectCollectionParent.transform.localPosition = new Vector3();
        effectCollectionParent.name = "Animation Collection Container";
        Instantiate(effectCollection, effectCollectionParent.transform);

        effectSettings = effectCollectionParent.GetComponentsInChildren<EffectsSettings>().ToListSafe();
        effectSettings.AddRange(effectCollectionParent.GetComponents<EffectsSettings>().ToListSafe());

        SharedPositionOffset = new Vector3();

        SetBoardObjectSub(boardObject);
        // Binding comes after SetBoardObjectSub and the tile assignment, so at bind time
        // GetBoardObject and CurrentVisualTile already return this object's values.
        CurrentVisualTile = VisualTile.GetVisualTile(boardObject.currentPosition.GetValue());

        var effects = effectCollectionParent.GetComponentsInChildren<BaseEffects>();

        foreach (var effect in effects)
        {
            effect.Bind(this);
        }

        foreach (var effectPlayer in effectPlayers)
        {
            effectPlayer.BindObject(this);
        }
    }

    /// <summary>
    /// Only when the previewer is loaded are effect players bound here; otherwise they are bound in
    /// SetBoardObject.
    /// </summary>
    protected virtual void Awake()
    {
        visible = true;

        if (BOPreviewerBoardObjectLoader.IsBOPreviewerLoaded)
        {
            foreach (var effectPlayer in effectPlayers)
            {
                effectPlayer.BindObject(this);
            }
        }
    }

    public abstract MapSpawnObjectType boardObjectType { get; }

    /// <summary>
    /// Hides the view by turning renderers off only; unlike the overload that takes UIDs, it leaves
    /// opacity alone and does not notify the ailment visualizer.
    /// </summary>
    public void DisableRenderers()
    {
        visible = false;
        foreach (var renderer in renderers)
        {
            renderer.enabled = false;
        }
    }

    /// <summary>
    /// Returns the "_Opacity" of the first renderer material that has that property, or 1 when none
    /// does or the array is empty.
    /// </summary>
    public float GetRenderOpacity()
    {
        foreach (var renderer in renderers)
        {
            if (renderer.material.HasProperty("_Opacity"))
            {
                return renderer.material.GetFloat("_Opacity");
            }
        }
        return 1;
    }

    public void SetRenderOpacity(float value)
    {
        foreach (var renderer in renderers)
        {
            renderer.material.SetFloat("_Opacity", value);
        }
    }

    public void SetRenderDissolve(float value)
    {
        foreach (var renderer in renderers)
        {
            renderer.material.SetFloat("_Dissolve", value);
        }
    }

    /// <summary>
    /// If the local player's UID is absent from the list, the view stays visible at 0.5 opacity; if
    /// it is present, every renderer is turned off. In both cases the ailment visualizer is told to
    /// hide for this view.
    /// </summary>
    public void DisableRenderers(List<long> uids)
    {
        if (!uids.Contains(SingleSceneSingleton<PlayerProfile>.Instance.UID))
        {
            visible = true;
            foreach (var renderer in renderers)
            {
                renderer.material.SetFloat("_Opacity", 0.5f);
            }
        }
        else
        {
            visible = false;
            foreach (var renderer in renderers)
            {
                renderer.enabled = false;
            }
        }
        AilmentVisualizerShower.TriggerOnHideAilmentVisualizer(this);
    }

    /// <summary>
    /// Restores opacity to 1 and re-enables every renderer, undoing either DisableRenderers
    /// overload, then shows the ailment visualizer again.
    /// </summary>
    public void EnableRenderers()
    {
        visible = true;
        foreach (var renderer in renderers)
        {
            renderer.material.SetFloat("_Opacity", 1);
            renderer.enabled = true;

        }
        AilmentVisualizerShower.TriggerOnShowAilmentVisualizer(this);
    }

    public abstract BoardObject GetBoardObject();

    public abstract void SetBoardObjectSub(BoardObject boardObject);
}
