using UnityEngine;

/// <summary>
/// On an image target: finds the effect of the model under it.
/// </summary>
public class MarkerSetUpComponent : MonoBehaviour
{
    private EmissionController foundEmissionController;

    // The model may come after this component, so it is looked up again while there is none.
    public EmissionController emissionController
    {
        get
        {
            if (foundEmissionController == null)
            {
                EmissionController[] controllers = GetComponentsInChildren<EmissionController>(true);
                if (controllers.Length > 0)
                {
                    foundEmissionController = controllers[0];
                }
            }
            return foundEmissionController;
        }
    }
}
