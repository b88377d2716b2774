/*
 * Handles Vuforia tracking events for either an image target or a VuMark. On Start, an image
 * target looks up its marker setup script, audio script and related marker object, while a VuMark
 * destroys its first two children. When tracking is found, a childless VuMark instantiates the
 * model for its numeric instance id plus a hidden plane. An image target with one child instead
 * takes a model from its related marker object. Renderers and colliders are then enabled, emission
 * and audio are started, and a target holding children joins GlobalStaticVariable.AllTrackingItem.
 * When tracking is lost, everything is hidden, audio stops and the handler leaves that list, and a
 * VuMark also destroys its first two children.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace Vuforia {
public class CoreCustomTrackableEventHandler : UnityEngine.MonoBehaviour, ITrackableEventHandler {
    #region PRIVATE_MEMBER_VARIABLES

    private TrackableBehaviour mTrackableBehaviour;
    private const string nameForUnicorn = "UIicorn";
    
    public MarkerSetUpComponent markerComponentScript;
    private bool isFirstTrackCompleted;
    public AudioPlayScript audioPlayScript;
    /// <summary>
    /// Name of the scene object whose second child is moved onto this image target the first time
    /// it is tracked.
    /// </summary>
    public string  relatedMarkerName;
    public Transform relatedMarketObject;

    /// <summary>
    /// Local scale, position and rotation given to that moved model.
    /// </summary>
    public  Vector3 scale;
    public  Vector3 position;
    public  Vector3 rotation;

    #endregion // PRIVATE_MEMBER_VARIABLES
    VuMarkManager mVuMarkManager; 
    VuMarkTarget vumark;
    /// <summary>
    /// Stays -1 until a VuMark instance id has been read in VUId.
    /// </summary>
    public int vuId = -1;

    public VuMarkBehaviour vuMarkerBehaviour;

    public SetUpImageTarget setUpImageTarget;
    public DistanceClassVuMarker distanceClassVuMarker;
    public GameObject plan;
    public ImageObjectForEachTracker markerObject;
    public int indexID;
    public bool isTrack;
    public int markerUniqueId;

    #region UNTIY_MONOBEHAVIOUR_METHODS
    public void Awake (){
        vuMarkerBehaviour = GetComponent<VuMarkBehaviour> ();
        // A scene object named "Controller" must carry SetUpImageTarget. Otherwise GameObject.Find
        // returns null and this line throws.
        setUpImageTarget = GameObject.Find ("Controller").GetComponent<SetUpImageTarget> ();
        // This Plane prefab is cloned under the VuMark each time VUId builds a model.
        plan = Resources.Load ("Plane") as GameObject;
    }

    void Start ()
    {
        mTrackableBehaviour = GetComponent <TrackableBehaviour> ();
        distanceClassVuMarker = GameObject.Find ("Controller").GetComponent<DistanceClassVuMarker> ();
        // A null VuMarkBehaviour marks an image target, which looks up its helper scripts. A
        // VuMark instead clears its first two children so that VUId can rebuild them.
        if(vuMarkerBehaviour == null){
            SetUpScriptComponent ();
        }else{
            Destory ();
        }
        // Without a TrackableBehaviour on this object, no state changes reach this handler.
        if (mTrackableBehaviour) {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    private void SetUpScriptComponent(){
        SetUpMarkerComponentScript ();
        SetUpAudioComponentScript ();
        SetUpMarkerRelatedObject ();
    }

   public void SetUpMarkerComponentScript(){
        if(markerComponentScript == null){
            // The search includes inactive children, takes the first match, and runs only when the
            // field is still unset.
            MarkerSetUpComponent[] mark = GetComponentsInChildren<MarkerSetUpComponent>(true);
            if(mark.Length > 0){
                markerComponentScript = mark[0];
            }
        }
    }
    public void SetUpAudioComponentScript(){
        if(audioPlayScript == null){
            AudioPlayScript[] mark = GetComponentsInChildren<AudioPlayScript>(true);
            if(mark.Length > 0){
                audioPlayScript = mark[0];
            }
        }
    }
    public void SetUpMarkerRelatedObject(){
        if(relatedMarketObject == null){
            // GameObject.Find sees only active objects, so an inactive related marker leaves the
            // field null.
            GameObject markerObject = GameObject.Find(relatedMarkerName);
            if(markerObject != null){
                relatedMarketObject = GameObject.Find(relatedMarkerName).transform;
            }
        }
    }
    public void OnTrackableStateChanged(
  
    TrackableBehaviour.Status previousStatus,
    TrackableBehaviour.Status newStatus)
    {
        // Any status other than these three, even before the first find, goes to OnTrackingLost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
                    newStatus == TrackableBehaviour.Status.TRACKED ||
                    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED){
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }
    #endregion // PUBLIC_METHODS


    #region PRIVATE_METHODS
    private void Destory(){
        // Both children are fetched before either is destroyed, because DestroyImmediate shifts
        // the child indices at once. With fewer than two children nothing happens.
        if(gameObject.transform.childCount > 1){
            GameObject model = gameObject.transform.GetChild(0).gameObject;
            GameObject plan = gameObject.transform.GetChild(1).gameObject;
            DestroyImmediate(model);
            DestroyImmediate(plan);
        }
    }
    private void VUId()
    {

        //Getting the  gameObject and getting custom ID for Marker for vumarker behaviour ID
        if (vuMarkerBehaviour != null)
        {
            // A model is built only when the VuMark has no children. Otherwise the else branch
            // clears every child.
            if(vuMarkerBehaviour.transform.childCount == 0){
            vumark = vuMarkerBehaviour.VuMarkTarget;
            vumark.StartExtendedTracking();
            int cusId = 0;
            // A non-numeric instance id leaves cusId at 0, and the string "7" gives 7.
            int.TryParse(vumark.InstanceId.StringValue , out cusId);
			vuId = cusId;
            Debug.Log(" object init for index  -->" + cusId);
            markerObject = setUpImageTarget.getVuIdObject(cusId);
            // A null result takes the else branch, which renames the VuMark to "nothing".
            if (markerObject != null)
            {
                GameObject model = Instantiate(markerObject.markerGameObject);
                GameObject planObject = Instantiate(plan);

                //  set it to the vumark
                planObject.transform.parent = vuMarkerBehaviour.transform;
                //  set the scale
                planObject.transform.localScale = Vector3.one;
                planObject.transform.localEulerAngles = Vector3.zero;
                planObject.transform.localPosition = Vector3.zero;
                planObject.name = "Plan";
                planObject.SetActive(false);
                 //  set it to the vumark
                model.transform.parent = vuMarkerBehaviour.transform;
                vuMarkerBehaviour.gameObject.name = markerObject.markerTrackableName;
                // Names containing "Unicorn" get a target size of 7, and all others 5.5.
                if (markerObject.markerTrackableName.Contains("Unicorn"))
                {
                    vuMarkerBehaviour.SetWidth(7);
                    vuMarkerBehaviour.SetHeight(7);
                }
                else
                {
                    vuMarkerBehaviour.SetWidth(5.5f);
                    vuMarkerBehaviour.SetHeight(5.5f);
                }
             
                // Instantiate appends "(Clone)" to the copy's name, so the check looks for "Cloud"
                // in that name and the name is then reset to the prefab's.
                if (model.name.Contains("Cloud"))
                {
                    model.transform.localPosition = new Vector3(0.04f, -0.03f, -0.01f);
                    model.transform.localEulerAngles = new Vector3(-90, 0, 0);
                    model.name = markerObject.markerGameObject.name;
                    // vuId was just set from cusId, so both tests agree. Id 7 hands the VuMark
                    // object to distanceClassVuMarker as its first position object, and id 8 as
                    // its second.
                    if (cusId == 7 && vuId  == 7)
                    {
                        distanceClassVuMarker.positionOneObject = model.transform.parent.gameObject;
                    }else if(cusId == 8 && vuId  == 8){
                        distanceClassVuMarker.positionTwoObject = model.transform.parent.gameObject;
                    }
                }
                else
                {
                    model.transform.localPosition = Vector3.zero;
                    model.transform.localEulerAngles = new Vector3(-90, 0, 0);
                    model.name = markerObject.markerGameObject.name;
                }
            }
            else { 
                Debug.Log("=====no object find for vu id========");
                vuMarkerBehaviour.gameObject.name = "nothing";
            }
            }else{
            Debug.Log("============nothing========= " + gameObject.name);
                //Destroy all it
                // From the last child down, as DestroyImmediate shifts the indices at once.
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
            }
        }
    }


    private void OnTrackingFound(){
        if(vuMarkerBehaviour != null){
            VUId();
        }
      // Only an image target with exactly one child takes child 1 of relatedMarketObject, which
      // must then exist and have at least two children. Once moved, this target has two children,
      // so later finds skip the step.
      if(transform.childCount == 1 && vuMarkerBehaviour == null ){
          Transform model = relatedMarketObject.transform.GetChild(1);
          model.parent = transform ;
          model.localPosition = position;
          model.localEulerAngles = rotation;
          model.localScale = scale;
        }



      // If the emission controller was missing, all lookups run again, for VuMarks too.
      if(markerComponentScript == null || markerComponentScript.emissionController == null){
        SetUpScriptComponent ();
      }

      if (audioPlayScript != null)
      {
          Debug.Log("audio set track");
          audioPlayScript.SetUpTrackComponent(this);

      }
      Debug.Log(gameObject.name + " is tracked");
      isTrack = true;
      // This flag lets OnTrackingLost skip TimeForEffectRepeat for lost events that come before
      // the first find.
      isFirstTrackCompleted = true;
      // This runs after the model is placed, so newly instantiated children are enabled too. The
      // cloned plane stays inactive, because SetActive(false) is separate from its renderer.
      RenderComponent();          
      Debug.Log("StartTransitionEmission for " +  markerComponentScript + " : " + (markerComponentScript != null ? markerComponentScript.emissionController : null));      
      if (markerComponentScript != null && markerComponentScript.emissionController != null)
      {
          markerComponentScript.emissionController.StartTransitionEmission(false);
          markerComponentScript.emissionController.StartTransitionEmission(true);
          markerComponentScript.emissionController.StartScaleFunction();
          markerComponentScript.emissionController.ResetTimeEffectCounter();
          Debug.Log("StartTransitionEmission for " + mTrackableBehaviour.TrackableName);
      }
      if(transform.childCount != 0){
        // Only a target holding children joins the shared list.
        GlobalStaticVariable.AllTrackingItem.Add(this);
      }
    }

     private void RenderComponent(){
        // Inactive children are included, so components under hidden objects are switched as well.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }            
        foreach (Collider component in colliderComponents)
        {
          component.enabled = true;
        }
        
    }


    private void OnTrackingLost(){
        isTrack = false;
        if(markerComponentScript != null && markerComponentScript.emissionController != null && isFirstTrackCompleted == true)
            markerComponentScript.emissionController.TimeForEffectRepeat();
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }
            
        foreach (Collider component in colliderComponents)
        {
         component.enabled = false;
        }
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        //stop all audio
        if(audioPlayScript != null)
        audioPlayScript.stopAll();
        // A VuMark leaves the list only if it held children, then drops its first two children.
        // With exactly two children it is left empty, and the next find rebuilds it. An image
        // target always leaves the list and keeps its moved model.
        if(vuMarkerBehaviour != null){
            if(transform.childCount != 0){
                GlobalStaticVariable.AllTrackingItem.Remove(this);
            }
        
            Destory();
        }else{
            GlobalStaticVariable.AllTrackingItem.Remove(this);
        }
        //remove from global static variable for list of tracking object
        
    }
    #endregion // PRIVATE_METHODS
}
}
