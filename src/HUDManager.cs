using UnityEngine;

/// <summary>
/// The HUD root. Holds the objective panel and text, and takes in objects drawn on the HUD.
/// </summary>
public class HUDManager : MonoBehaviour
{
    public static HUDManager Instance;

    //the panel the objectives fade in and out (needs a UIWidget)
    public GameObject ObjectivePanel;

    public HUDObjectiveText ObjectiveText;

    private void Awake()
    {
        Instance = this;

        if (ObjectiveText == null)
        {
            ObjectiveText = GetComponentInChildren<HUDObjectiveText>();
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Puts go under the HUD, keeping its own local position, rotation and scale.
    /// </summary>
    public void ParentToHud(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        go.transform.SetParent(transform, false);

        //the HUD camera draws by layer
        SetLayer(go.transform, gameObject.layer);
    }

    private static void SetLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        foreach (Transform child in t)
        {
            SetLayer(child, layer);
        }
    }
}
