using UnityEngine;
using System.Collections;

using StaticCollection;

public class AI_CameraMap : MonoBehaviour 
{
	// SERIALIABLE VARIABLES /////////////////////////////////////////////////////////////
	public AudioSource			asWind;
	Transform					trsfCur;
	public AI_WhiteSphere		scrptSphere;

	Vector3						vPrevPos;
	float						fTimer;
	float						fDstVolume;
	
	Ray							rRay;
	RaycastHit					rRayCastHit;
	
	public Camera				curCam;
	public Collider				colRayCast;
	Vector3						vPrevPosition;
	Vector3						vDiff;
	
	Vector3						vOffSet;
	Vector3						vRecordedSpeed;
	float						fHeightFactor;
	
	Transform					trsfCamTarget;
	public Transform			trsfCamTarget2;		// Pour la caméra, on doit ajouter la valeur de départ sinon l'intervention sur le target décale la caméra
	public float				minPosX;
	public float				maxPosX;
	public float				minPosZ;
	public float				maxPosZ;
	public bool					bHasMove;
	Vector3						vTmp;
	
	bool						bUpdatePos;		// true = lorsqu'on a des choix de maps à faire
	
	public Transform			trsfBlackTrans;		// Pour débloquer le monde suivant, on pose un pavé noir et on le retire au fur et à mesure pour montrer ce qu'on a gagné
	
	public bool bIntro;
	
	Quaternion dstRot;
	Quaternion dstInitRot;

	/* ##################################################################################################### */
	// UNITY METHODS
	
	void Start () 
	{
		bIntro = false;
		
		trsfCur = transform;
		// The x range starts as a single point, so drags only move along z unless minPosX and
		// maxPosX are set afterwards.
		minPosX = trsfCur.position.x;
		maxPosX = trsfCur.position.x;
		
		dstRot = trsfCur.rotation;
		dstInitRot = dstRot;
		
		/* ############################## GESTION DU PASSAGE DE NIVEAU ############################## */
		int lvl = LANROREX_SavedVariables.GetCurPlayerDatas().iCurLevel;
		
		// Si l'indice qui précise le niveau devant avoir les étoiles affichées est différent de -1, 
		// alors on va afficher les étoiles
		if (LANROREX_SavedVariables.GetCurPlayerDatas().iLevelHasToShownStarsIndice >= 0)
		{
			SetCamPos(LANROREX_SavedVariables.GetCurPlayerDatas().iLevelHasToShownStarsIndice);
			
			// On vérifie si on a un changement de l'*état* d'un niveau
			if (LANROREX_SavedVariables.GetCurPlayerDatas().tSavedLevels[lvl].bPrevIsUnlocked
				!= LANROREX_SavedVariables.GetCurPlayerDatas().tSavedLevels[lvl].bIsUnlocked)
			{
				// This blocks dragging in Update until 3.1 s, just after the slab has moved at 3
				// s.
				bIntro = true;
				// Si niveau avant, on doit mettre la caméra au bon endroit
				
				SetBlackTransLimit(lvl - 1);
				
				// Si oui, dans la fraction de seconde, on affiche & on lance l'animation de dissolition
				StartCoroutine( DelayMoveBlackTrans(3f, lvl) );
				
				// On attend X secondes
				StartCoroutine( DelayIntroFinish(3.1f) );
				
				// Une fois qu'on a lancé l'anim, on save **seuleument* le booléen *show stars* pour éviter de le relancer
				StartCoroutine( DelaySerializeDatas() );
			}
			else
				SetBlackTransLimit(lvl);
		}
		else
		{
			SetCamPos(lvl);
			SetBlackTransLimit(lvl);
		}

		curCam.transform.position = trsfCur.position;
		vPrevPos = trsfCur.position;
		
		// This empty object is what dragging moves. It is copied to trsfCamTarget2 each frame
		// while dragging is allowed.
		trsfCamTarget = new GameObject().transform;
		trsfCamTarget.position = trsfCur.position;
		
		fTimer = 0f;
		scrptSphere.gameObject.SetActive(true);
	}
	
	// Petit delay pour le save pour éviter le lag que ça va créer
	IEnumerator DelaySerializeDatas()
	{
		// Even a zero wait moves the save out of Start into a later frame.
		yield return new WaitForSeconds(0f);
		
		int lvl = LANROREX_SavedVariables.GetCurPlayerDatas().iCurLevel;
		// Resetting the index to -1 and saving keeps the reveal from replaying the next time the
		// map opens.
		LANROREX_SavedVariables.GetCurPlayerDatas().iLevelHasToShownStarsIndice = -1;
		LANROREX_SavedVariables.GetCurPlayerDatas().SerializeOnlyFields();
	}
	
	IEnumerator DelayIntroFinish(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		bIntro = false;
	}
	
	void SetBlackTransLimit(int _iLevel)
	{
		Vector3 vPos = trsfBlackTrans.position;
		// Level n sits at z = -10 + n * 7.5, and the black slab sits 3.76 past it. Level 2 puts
		// the slab at 8.76 and maxPosZ at 5, so the camera can't scroll past the last unlocked
		// level.
		vPos.z = (-10f + _iLevel * 7.5f) + 3.76f;
		trsfBlackTrans.position = vPos;
		
		Vector3 v  = trsfCur.position;
		v.z = -10f + _iLevel * 7.5f;
		
		minPosZ = -10f;
		maxPosZ = v.z;
	}
	void SetCamPos(int _iLevel)
	{
		Vector3 vCurPos = trsfCur.position;
		vCurPos.z = -10 + _iLevel*7.5f;
		trsfCur.position = vCurPos;
	}
	
	IEnumerator DelayMoveBlackTrans(float _fDelay, int _iLevel)
	{
		yield return new WaitForSeconds(_fDelay);
		SetBlackTransLimit(_iLevel);
	}
	
	IEnumerator SetSoundVolume()
	{
		while (fTimer < 3f)
		{
			fTimer += Time.deltaTime;
			
			asWind.volume = Mathf.Lerp(asWind.volume, Mathf.Clamp((trsfCur.position - vPrevPos).magnitude, 0f, 1f), Time.deltaTime*10f);
			vPrevPos = trsfCur.position;
			yield return null;
		}
	}

	public void FadeOut()
	{
		StartCoroutine( DelayFadeOut() );
	}
	IEnumerator DelayFadeOut()
	{
		yield return new WaitForSeconds(0.5f);
		// The sphere interpolation starts half a second after FadeOut is called.
		scrptSphere.LaunchInterpolation(1f, 0f, -0.5f, true);
	}
	public void DirectFadeOut()
	{
		scrptSphere.SetDirectValue(0f);
	}
	
	public void CameraCanUpdatePos(bool _b)
	{
		bUpdatePos = _b;
	}
	
	public void LookUp()
	{
		// LookUp and LookDown only change the pitch (44 or 58) at a yaw of -90. Update eases the
		// rotation toward it.
		dstRot = Quaternion.Euler(44, -90, 0);
	}
	public void LookDown()
	{
		dstRot = Quaternion.Euler(58, -90, 0);
	}
	void Update () 
	{
		// ROTATION
		trsfCur.rotation = Quaternion.Lerp(trsfCur.rotation, dstRot, Time.deltaTime*4f);
		
		if       (bUpdatePos && !bIntro) 
		{
			/* ############################ LES DIFFERENTES GESTIONS ############################ */
			// [MOUSE / TOUCH DOWN] Prise de la position initiale du doigt
			if (Input.GetMouseButtonDown(0)) // Hold
			{
				rRay = curCam.ScreenPointToRay(Input.mousePosition);
				if (colRayCast.Raycast(rRay, out rRayCastHit, 150f))
				{
					vDiff =  rRayCastHit.point - trsfCamTarget.position;
					vPrevPosition = rRayCastHit.point;
				}
			}
			// [MOUSE / TOUCH HOLD DOWN] 
			else if (Input.GetMouseButton(0))
			{
				rRay = curCam.ScreenPointToRay(Input.mousePosition);
				
				if ( colRayCast.Raycast(rRay, out rRayCastHit, 150f) )
				{					
					// The target moves opposite to the finger's motion on the collider, so the map
					// follows the finger.
					vOffSet = trsfCamTarget.position - (rRayCastHit.point - vPrevPosition);
					
					if (bHasMove)
					{
						/* MOUVEMENT DE LA CAMERA */
						// Smooth de l'entrainement lorsqu'on lache
						vRecordedSpeed = Vector3.Lerp(vRecordedSpeed, vOffSet - trsfCamTarget.position, Time.deltaTime * 8f);
						
						vOffSet.x = Mathf.Clamp(vOffSet.x, minPosX, maxPosX);
						vOffSet.z = Mathf.Clamp(vOffSet.z,minPosZ, maxPosZ);
						trsfCamTarget.position =  vOffSet;

					}
					else
					{	
						// On définit bHasMove comme si on avait bougé
						bHasMove = (trsfCamTarget.position - vOffSet).magnitude > 0.1f;
					}
					
					// Valeur pour le prochain
					vPrevPosition = rRayCastHit.point;
				}
			}
			// [MOUSE / TOUCH UP] 
			else if (Input.GetMouseButtonUp(0))
			{
				// Si vitesse du glissement trop faible, on la met à 0 direct pour éviter d'avoir un léger scroll
				if (vRecordedSpeed.magnitude < 0.09f)
				{
					vRecordedSpeed = Vector3.zero;
				}
			}
			// [MOUSE / TOUCH] SMOOTH UP => Quand  la caméra n'est plus 'touchée'
			else 
			{
				// Mouvement de l'inertie après la sortie de 'touched'
				if (Mathf.Abs(vRecordedSpeed.x) > 0.005f || Mathf.Abs(vRecordedSpeed.z) > 0.005f )
				{
					// The inertia decays at a rate of 8 per second and stops once both x and z are
					// under 0.005.
					vRecordedSpeed = Vector3.Lerp(vRecordedSpeed, Vector3.zero, Time.deltaTime * 8f);
					
					vTmp = trsfCamTarget.position + vRecordedSpeed;
					vTmp.x = Mathf.Clamp(vTmp.x, minPosX, maxPosX);
					vTmp.z = Mathf.Clamp(vTmp.z,minPosZ, maxPosZ);
					trsfCamTarget.position =  vTmp;
				}
						
				// Each new press has to pass the 0.1 threshold again.
				bHasMove = false;
			}
			
			// Rafraichissement du Target Camera
			trsfCamTarget2.position = trsfCamTarget.position;
		}
	}
}
