/*
 * Moves a strategy-style camera by easing a visible transform toward a hidden goal transform. On
 * desktop, mouse drags, arrow keys, right-drag and the scroll wheel drive it; on mobile,
 * one-finger drags and two-finger pinches do. LateUpdate runs whichever state method StateMethod
 * points to: Init selects the in-game state, GoOnSpawnPosition parks the camera at a spawn pose
 * with a letterboxed view, and GoInGamePos returns to the saved gameplay pose. Each in-game frame,
 * input moves the goal and a destination height, the pitch follows a curve of height, and the pan
 * limits widen as the camera lowers. Awake must run before Init, which restores the pose and
 * limits Awake recorded.
 */
using UnityEngine;


[AddComponentMenu("TDTK/Optional/CameraControl")]
public class CameraControl : MonoBehaviour {
	
	
	/*====New Camera*/
	// Camera offset
    
	public int iAddXZoom;
	/// <summary>
	/// With iAddXZoom, how far each limit is pushed outward at the lowest height; at the highest
	/// height the limits equal the base ones.
	/// </summary>
	public int iAddZZoom;
	
   /// <summary>
   /// Drag rays are cast against this collider out to 150 units; presses whose ray misses it do not
   /// pan.
   /// </summary>
   public Collider colRayCast;
	// Curve that is to evaluate the amount of x degree rotation
	public AnimationCurve curveXHeightRotate;
	public Transform trsfCameraSpawnPosition;
	private float initialMousePosX;
    private float initialMousePosY;
    private float initialRotX;
    private float initialRotY;
    // Enable mouse panning on screen boundary 
    public bool enableMousePanning;
	public float panSpeed = 5f;
	public float zoomSpeed = 5f;
	private bool bCameraCanMove = true;
	public bool enableMouseRotate = true;
	public bool enableKeyPanning = true;
	public int mousePanningZoneWidth = 10;	//the boundary width(in screen unit) where mouse panning is enabled
	public bool iOSEnablePan=true;
	private Vector3 lastTouchPos = new Vector3(9999, 9999, 9999);
	private Vector3 moveDir=Vector3.zero;
	public bool iOSEnableZoom=true;
	
	private float touchZoomSpeed;
	
	public bool iOSEnableRotate=false;
	public float rotationSpeed=1f;
	
	public float posXMedian;
	/// <summary>
	/// Current pan limits, rebuilt every in-game frame from the base limits and the height.
	/// </summary>
	public float minPosX=-10;
	public float maxPosX=10;
	public float posZMedian;
	public float minPosZ=-10;
	public float maxPosZ=10;
	
	/// <summary>
	/// Base limits; Awake overwrites these defaults with the min/max values above.
	/// </summary>
	public float minPosXInit=-10;
	public float maxPosXInit=10;
	public float minPosZInit=-10;
	public float maxPosZInit=10;
	
	public float minRadius=8;
	public float maxRadius=30;
	
	public float minRotateAngle=10;
	public float maxRotateAngle=89;
	
	/// <summary>
	/// Height range for the destination height; height percentages divide by fMaxY-fMinY.
	/// </summary>
	public float fMinY=5;
	public float fMaxY=10;
	public bool positionalZoom=true;
	
	public float transitionSpeed=3f;
	
	public float colliderHeight=-1;
	private Vector3 zoomPosAdjust=Vector3.zero;
	
	/// <summary>
	/// Frame time for every smoothing step, set in InGame to follow real time.
	/// </summary>
	private float deltaT;
	
	private Transform cam;
	private Transform thisT;
	private Vector3 zoomScreenPos;
	
	private LayerMask zoomMask;
	
	private float currentZoom;
	
	public static CameraControl instance;
	
	private UINGUI scrptMenu;
	
	
	
	//Disable the camera
	public static void Disable(){
		// A disabled behaviour gets no LateUpdate, so all input and smoothing stop until Enable;
		// with no instance both calls do nothing.
		if(instance!=null){instance.enabled=false;}
	}
	
	//Enable the camea
	public static void Enable(){
		if(instance!=null){instance.enabled=true;}
	}
	
	private Vector3 vPrevPosition;
	private Vector3 vDiff;
	private Vector3 vOffSet;
	private Vector3 vRecordedSpeed;
	public Camera curCam;
	private Vector3 vTmp;
	/// <summary>
	/// False until a drag frame steps more than 0.1 units, so taps and clicks don't nudge the
	/// camera.
	/// </summary>
	public bool bHasMove;
	
	/// <summary>
	/// Set by a pinch and cleared only when all fingers lift, so the finger left after a pinch is
	/// not read as a drag.
	/// </summary>
	private bool bHasJustPinch;
	private float fFactorDpi;
	
	/// <summary>
	/// Hidden goal: input moves it and the visible camera eases toward it; during the spawn intro
	/// it holds the saved gameplay pose.
	/// </summary>
	private Transform trsfCamTarget;
	public Transform trsfCamTarget2;
	
	// Use this for initialization
	void Awake () {
		// Recorded first so Init can reset to the scene pose.
		vInitPos=trsfCamTarget2.position;
		qInitRot=trsfCamTarget2.rotation;
		// Find NGUI script
		scrptMenu=GameObject.FindGameObjectWithTag("GUI_InGame").GetComponent<UINGUI>();
		bIsAlreadyInSpawnPos=false;
		// Detect if it is mobile platform
		bMobile=UnitUtility.GetIsMobile();
		trsfCamTarget=new GameObject().transform;
		// Variable for height
		fInitHeight=trsfCamTarget2.position.y;
		fDstHeight=fInitHeight;
		// Lowest height gives 1, highest 0; e.g. fMinY 5, fMaxY 10 and height 7.5 give 0.5.
		fHeightPercent=(1-(fDstHeight-fMinY)/(fMaxY-fMinY));
		fPrevHeightPercent=fHeightPercent;
		// Initialize the rotation of camera
		fCurEvaluateXRot=curveXHeightRotate.Evaluate(fHeightPercent);
		fEvaluatedCurve=fCurEvaluateXRot;
		
	
		
		// Zero means the DPI is unknown, so there is no scaling; otherwise the factor runs from 1
		// at 250 DPI or less to 2 at 500 or more, e.g. 326 DPI gives about 1.3.
		if(Screen.dpi==0){
			fFactorDpi=1;
		}else{
			fFactorDpi=Mathf.Clamp(Screen.dpi/250, 1, 2);
		}
		
		thisT=transform;
		trsfCamTarget.position=trsfCamTarget2.position;
		cam=Camera.main.transform;
	
		
		// initialize this mouse position
		vPrevMousePosition=Input.mousePosition;
		// initilize instance
		instance=this;
		curCam.transform.position=thisT.position;
		// The scene's limits are the base ones; the lowered camera only widens the current limits.
		minPosXInit=minPosX;
		maxPosXInit=maxPosX;
		minPosZInit=minPosZ;
		maxPosZInit=maxPosZ;
	}
	
	void Start(){
		Init ();	
	}
	
	/// <summary>
	/// Restores the Awake pose, height, pitch and limits and enters the in-game state; Start calls
	/// it, and it can be called again to reset.
	/// </summary>
	public void Init(){
		// Set range of position for camera
		minPosX=minPosXInit;
		maxPosX=maxPosXInit;
		minPosZ=minPosZInit;
		maxPosZ=maxPosZInit;
		// Midpoints of the base ranges, e.g. -10..10 gives 0.
		posXMedian=(minPosX+maxPosX)/2f;
		posZMedian=(minPosZ+maxPosZ)/2f;
		trsfCamTarget2.position=vInitPos;
		trsfCamTarget.position=trsfCamTarget2.position;
		// Set rotation (just initialize the variable )
		qDstRot=Quaternion.Euler(30,0,0);
		// init new variable
		fDstHeight=fInitHeight;
		vRecordedSpeed=Vector3.zero;
		fHeightPercent=Mathf.Clamp(1-(trsfCamTarget.position.y-fMinY)/(fMaxY-fMinY),0,1.0f);
		fEvaluatedCurve=curveXHeightRotate.Evaluate(fHeightPercent);
		fCurEvaluateXRot=fEvaluatedCurve;
		trsfCamTarget.rotation=trsfCamTarget2.rotation;
		// Set rotation (set to initial rotation )
		trsfCamTarget2.rotation=Quaternion.Lerp(qInitRot,qDstRot,fCurEvaluateXRot);
		vRecordedSpeed=Vector3.zero;
		
		StateMethod=EnterInGame;
	}
	
	
	
	private TouchPhase curTouchPhase;
	private Touch curTouch;
	private bool bMobile;
	
	private float fHeightFactor;
	
	private float fInitHeight;
	private float fDstHeight;
	
	private delegate void FState();
	FState StateMethod;
	
	void LateUpdate () {
		// Running in LateUpdate moves the camera after other scripts' Update calls in the same
		// frame.
		StateMethod();
	}
	
	/// <summary>
	/// Runs the new state at once, so the camera jumps this frame.
	/// </summary>
	public void GoOnSpawnPosition(){
		
		StateMethod=EnterSpawnIntro;
		StateMethod();
	}
	
	private void EnterSpawnIntro(){
		
		// Letterboxes the view to the middle 80% of the screen height.
		trsfCamTarget2.camera.rect=new Rect(0,0.1f,1,0.8f);
		
		// Saves the gameplay pose only on the first call, so a repeat does not overwrite it with
		// the spawn pose.
		if(!bIsAlreadyInSpawnPos)
		{
			trsfCamTarget.position=trsfCamTarget2.position;
			trsfCamTarget.rotation=trsfCamTarget2.rotation;
		}
		
		trsfCamTarget2.position=trsfCameraSpawnPosition.position;
		trsfCamTarget2.rotation=trsfCameraSpawnPosition.rotation;
		
		
		bIsAlreadyInSpawnPos=true;
		StateMethod=SpawnIntro;
		StateMethod();
	}
	
	/// <summary>
	/// Ignores all input, holding the spawn pose until GoInGamePos.
	/// </summary>
	private void SpawnIntro(){}
	
	
	/// <summary>
	/// Snaps the visible camera back to the goal's pose, which EnterSpawnIntro saved.
	/// </summary>
	public void GoInGamePos(){
		trsfCamTarget2.camera.rect=new Rect(0,0,1,1);
		bIsAlreadyInSpawnPos=false;
		trsfCamTarget2.position=trsfCamTarget.position;
		trsfCamTarget2.rotation=trsfCamTarget.rotation;
		
		StateMethod=EnterInGame;
		StateMethod();
	}
	
	private void EnterInGame(){
		StateMethod=InGame;
		StateMethod();
	}
	
	
	private float fCurCamY;
	private float fCurYFactorPan;
	private bool bIsAlreadyInSpawnPos;
	
	private float fHeightPercent;
	private float fPrevHeightPercent;
    
	// Init Rotation
	private Quaternion qInitRot;
	private Quaternion qDstRot;
	
	private float fCurEvaluateXRot;
	private float fEvaluatedCurve;
	
	
	// Previoius mouse position
	private Vector3 vPrevMousePosition;
	
	private Vector3 vInitPos;
	
	// Pinch zoom state
	private Vector2 touchZeroPrevPos;
	private Vector2 touchOnePrevPos;
	private float prevTouchDeltaMag;
	private float touchDeltaMag;
	private Touch touchZero;
	private Touch touchOne;
	
  void InGame () {
	
		// Dividing by timeScale gives real time: at timeScale 0.5, a smoothDeltaTime of 0.01
		// becomes 0.02. When paused, deltaT is 0 and all smoothing stops.
		if(Time.timeScale==1){
			deltaT=Time.smoothDeltaTime;
		}else if(Time.timeScale<=0){
			deltaT=0;
		}
		else if(Time.timeScale != 1){
			deltaT=Time.smoothDeltaTime/Time.timeScale;
		}
		// The UI is asked only on the frame a button goes down; the answer holds until the next
		// press.
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)){
			bCameraCanMove=scrptMenu.GetCameraCanMove();
		}
		if(bCameraCanMove){
			if(bMobile){
				if(Input.touchCount<2){
					// With no touches, curTouch and curTouchPhase keep last frame's values.
					if(Input.touchCount==1){
						curTouch=Input.GetTouch(0);
						curTouchPhase=curTouch.phase;
					}
					
					if(!bHasJustPinch){
						if(Input.touchCount==0){fInterpolateCamDst=10;bHasMove=false;}
						
						// The ground point under the finger becomes the drag anchor.
						if(curTouchPhase==TouchPhase.Began){
							bHasMove=false;
							rRay=curCam.ScreenPointToRay(curTouch.position);
							if(colRayCast.Raycast(rRay,out rRayCastHit,150)){
								vDiff=(rRayCastHit.point-trsfCamTarget.position);
								vPrevPosition=rRayCastHit.point;
							}
						}
						else if(curTouchPhase==TouchPhase.Ended){
							if(vRecordedSpeed.magnitude<0.09f){
								vRecordedSpeed=Vector3.zero;
							}
						}
						else{
							rRay=curCam.ScreenPointToRay(curTouch.position);
							if(colRayCast.Raycast(rRay,out rRayCastHit,150)){
								// At twice the starting height, each unit of ground travel moves
								// the goal two units.
								fHeightFactor=trsfCamTarget.position.y/fInitHeight;
								
								// The visible camera catches up at rate 10 while the pointer is
								// still, and 5 while it moves.
								if((rRayCastHit.point-vPrevPosition).magnitude<=0){
									fInterpolateCamDst=10;}
						        else
									fInterpolateCamDst=5;
							// Subtracting the ground delta keeps the grabbed point under the
							// pointer: dragging 1 unit toward +X moves the goal toward -X.
							vOffSet=trsfCamTarget.position-(rRayCastHit.point-vPrevPosition)*fHeightFactor;
							
							if(bHasMove){
								vOffSet.x=Mathf.Clamp(vOffSet.x,minPosX,maxPosX);
								vOffSet.z=Mathf.Clamp(vOffSet.z,minPosZ,maxPosZ);
								trsfCamTarget.position=vOffSet;
							}
							else{
								// The first step over 0.1 units only arms panning and moves
								// nothing.
								bHasMove=(trsfCamTarget.position-vOffSet).magnitude>0.1f;
							}
							// The anchor advances every frame, so the threshold tests single-frame
							// steps.
							vPrevPosition=rRayCastHit.point;
							}
							
							
						}
					}
				}
				else if (Input.touchCount==2){
					
					bHasMove=true;
					bHasJustPinch=true;
					// Store both touches.
					touchZero = Input.GetTouch(0);
					touchOne = Input.GetTouch(1);
					
					// Find the position in the previous frame of each touch.
					touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
					touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
					// Find the magnitude of the vector (the distance) between the touches in each frame.
					prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
					touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
					
					// Spreading fingers lowers the height: 20 more pixels of spread with deltaT
					// 0.02 and factor 1 lowers it by 0.8.
					fDstHeight=Mathf.Clamp(fDstHeight+2*deltaT*(prevTouchDeltaMag-touchDeltaMag)*fFactorDpi,fMinY,fMaxY);
				}
			} // end of mobile input detection
			else{
				 // The desktop drag mirrors the touch drag, with button 0's press, hold and
				 // release standing in for the touch phases.
				 if(Input.GetMouseButtonDown(0)){
					bHasMove=false;
					
					rRay=curCam.ScreenPointToRay(Input.mousePosition);
					if(colRayCast.Raycast(rRay,out rRayCastHit,150)){
						vDiff=(rRayCastHit.point-trsfCamTarget.position);
						vPrevPosition=rRayCastHit.point;
					}
				}
				else if(Input.GetMouseButton(0)){
					rRay=curCam.ScreenPointToRay(Input.mousePosition);
					if(colRayCast.Raycast(rRay,out rRayCastHit,150)){
						
						fHeightFactor=trsfCamTarget.position.y/fInitHeight;
						
						if((rRayCastHit.point-vPrevPosition).magnitude<=0){
							fInterpolateCamDst=10;}
						else
							fInterpolateCamDst=5;
						vOffSet=trsfCamTarget.position-(rRayCastHit.point-vPrevPosition)*fHeightFactor;
						
						if(bHasMove){
							vOffSet.x=Mathf.Clamp(vOffSet.x,minPosX,maxPosX);
							vOffSet.z=Mathf.Clamp(vOffSet.z,minPosZ,maxPosZ);
							trsfCamTarget.position=vOffSet;
						}
						else{
							bHasMove=(trsfCamTarget.position-vOffSet).magnitude>0.1f;
						}
						
						vPrevPosition=rRayCastHit.point;
						
					}
				}
				else if(Input.GetMouseButtonUp(0)){
					if(vRecordedSpeed.magnitude<0.09f){
                        vRecordedSpeed=Vector3.zero;}
				}
				else{
					
					fInterpolateCamDst=10;bHasMove=false;
				}
				 if(Input.GetKey(KeyCode.UpArrow)||Input.GetKey(KeyCode.DownArrow)
                    ||Input.GetKey(KeyCode.LeftArrow)||Input.GetKey(KeyCode.RightArrow)){
					// Keys move from where the target is now, scaled by its height as a drag is.
					fHeightFactor=trsfCamTarget.position.y/fInitHeight;
					vOffSet=trsfCamTarget.position;
					
					// Directions are world axes, not camera-relative; Up beats Down and Left beats
					// Right. At factor 1 and deltaT 0.02, a step is 0.6 units.
					if(Input.GetKey(KeyCode.UpArrow)){
						// The speed is 30 units per second, scaled by height.
						vOffSet+=Vector3.forward*fHeightFactor*deltaT*30;
					}
					else if(Input.GetKey(KeyCode.DownArrow)){
						vOffSet-=Vector3.forward*fHeightFactor*deltaT*30;
					}
					if(Input.GetKey(KeyCode.LeftArrow)){
						vOffSet+=Vector3.left*fHeightFactor*deltaT*30;
					}
					else if(Input.GetKey(KeyCode.RightArrow)){
						vOffSet-=Vector3.left*fHeightFactor*deltaT*30;
					}
					vOffSet.x=Mathf.Clamp(vOffSet.x,minPosX,maxPosX);
					vOffSet.z=Mathf.Clamp(vOffSet.z,minPosZ,maxPosZ);
					
					trsfCamTarget.position=vOffSet;

				}
                
				// Moving the mouse up lowers the height by 0.07 per pixel, e.g. 100 pixels lowers
				// it by 7.
				if(Input.GetMouseButton(1)){
					fDstHeight=Mathf.Clamp(fDstHeight+(vPrevMousePosition-Input.mousePosition).y*0.07f,fMinY,fMaxY);
				}
				
			}
			fHeightPercent=(fDstHeight-fMinY)/(fMaxY-fMinY);
		}
	    // Scroll zoom runs even when the UI blocks movement; scrolling up lowers the height, with
	    // each frame's change capped at 600 times deltaT.
	    if(!bMobile){
			fDstHeight=Mathf.Clamp(fDstHeight-Mathf.Clamp(Input.GetAxis("Mouse ScrollWheel")*7,-deltaT*600,deltaT*600),fMinY,fMaxY);
			fScrollWheelMultiplier=Input.GetAxis("Mouse ScrollWheel");
		}
				
    
		// Update the position
		trsfCamTarget2.position=Vector3.Lerp(trsfCamTarget2.position,trsfCamTarget.position,deltaT*fInterpolateCamDst);
		
		// update height
		if(fDstHeight!=trsfCamTarget.position.y){
			// The goal height closes part of the gap to fDstHeight each frame at rate 7.
			vTmp=trsfCamTarget.position;
			vTmp.y=Mathf.Lerp(vTmp.y,fDstHeight,deltaT*7.0f);
			trsfCamTarget.position=vTmp;
		}
        
		
		// Update mouse position
		vPrevMousePosition=Input.mousePosition;
		
		// Uses the goal's eased height, not fDstHeight, so pitch and limits follow the smoothed
		// height.
		fHeightPercent=Mathf.Clamp(1-(trsfCamTarget.position.y-fMinY)/(fMaxY-fMinY),0,1.0f);
		
		fEvaluatedCurve=curveXHeightRotate.Evaluate(fHeightPercent);
		
		// Rotation is left alone once the eased value is within 0.001 of the curve.
		if(Mathf.Abs(fCurEvaluateXRot-fEvaluatedCurve)>0.001f)
		{
			fCurEvaluateXRot=Mathf.Lerp(fCurEvaluateXRot,fEvaluatedCurve,deltaT*10.0f);
			// Quaternion.Lerp clamps its factor, so curve values outside 0..1 give one of the two
			// end rotations.
			trsfCamTarget2.rotation=Quaternion.Lerp(qInitRot,qDstRot,fCurEvaluateXRot);
	    }
		
		fHeightPercent=Mathf.Clamp(fHeightPercent,0,1.0f);
		// E.g. a base of -10, iAddXZoom 4 and percent 0.5 give -12.
		minPosX=Mathf.Lerp(minPosXInit,minPosXInit-iAddXZoom,fHeightPercent);
		maxPosX=Mathf.Lerp(maxPosXInit,maxPosXInit+iAddXZoom,fHeightPercent);
		minPosZ=Mathf.Lerp(minPosZInit,minPosZInit-iAddZZoom,fHeightPercent);
		maxPosZ=Mathf.Lerp(maxPosZInit,maxPosZInit+iAddZZoom,fHeightPercent);

		// Clamps the visible camera, not just the goal.
		vTmp=trsfCamTarget2.position;
		vTmp.x=Mathf.Clamp(vTmp.x,minPosX,maxPosX);
		vTmp.z=Mathf.Clamp(vTmp.z,minPosZ,maxPosZ);
		trsfCamTarget2.position=vTmp;		
	
		// Cleared at frame end once no fingers remain, so drags resume only after every finger has
		// lifted.
		if(bHasJustPinch && Input.touchCount==0){
			bHasJustPinch=false;
		}
  
	}
	
	

	Ray rRay;
	RaycastHit rRayCastHit;
	/// <summary>
	/// Easing rate toward the goal: 10 when the pointer is still or released, 5 while it moves.
	/// </summary>
	float fInterpolateCamDst;
	private float fScrollWheelMultiplier;
	
}
