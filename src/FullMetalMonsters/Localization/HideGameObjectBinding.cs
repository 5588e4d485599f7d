/*
 * A UnityWeld member binding that shows or hides its object by changing the required CanvasGroup,
 * leaving the GameObject active. Connect builds a view-model endpoint and a view endpoint on the
 * GameObjectActive setter, joins them in a PropertySync, and watches the view-model property so
 * that each change syncs again. Disconnect disposes that watcher.
 */
using UnityEngine;
using UnityWeld;
using UnityWeld.Binding;
using UnityWeld.Binding.Internal;

namespace FullMetalMonsters.Localization {
[RequireComponent(typeof(CanvasGroup))]
public class HideGameObjectBinding : AbstractMemberBinding {
    [SerializeField] private string viewAdapterTypeName;
    [SerializeField] private AdapterOptions viewAdapterOptions;
    [SerializeField] private string viewModelPropertyName;

    private PropertyWatcher viewModelWatcher;
    
    public string ViewAdapterTypeName {
        get { return viewAdapterTypeName; }
        set { viewAdapterTypeName = value; }
    }

    public AdapterOptions ViewAdapterOptions {
        get { return viewAdapterOptions; }
        set { viewAdapterOptions = value; }
    }

    public string ViewModelPropertyName {
        get { return viewModelPropertyName; }
        set { viewModelPropertyName = value; }
    }
   
    public bool GameObjectActive {
        set {
            CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
            // Alpha 0 only hides the group visually. Turning off interactable and blocksRaycasts
            // also stops it from taking clicks while hidden.
            canvasGroup.alpha = value ? 1f : 0f;
            canvasGroup.interactable = value;
            canvasGroup.blocksRaycasts = value;
        }
    }
    // Build the binding when we go live
    public override void Connect() {
        PropertyEndPoint viewModelEndPoint = MakeViewModelEndPoint(viewModelPropertyName, null, null);
        // The view side is this component's own GameObjectActive setter, fed through the adapter
        // named by viewAdapterTypeName.
        PropertyEndPoint viewEndPoint = new PropertyEndPoint(this, "GameObjectActive", CreateAdapter(viewAdapterTypeName), viewAdapterOptions, "view", this);
        PropertySync propertySync = new PropertySync(viewModelEndPoint, viewEndPoint, null, this);
        viewModelWatcher = viewModelEndPoint.Watch(() => {
            propertySync.SyncFromSource();
        });
        // Sync once now, so the current view-model value is applied without waiting for a change.
        propertySync.SyncFromSource();
    }

    //Tear down the binding when our script gets disabled
    public override void Disconnect() {
        // Returns early if Connect never ran; clearing the field makes a second call do nothing.
        if (viewModelWatcher == null)
            return;
        viewModelWatcher.Dispose();
        viewModelWatcher = null;
    }
}
}
