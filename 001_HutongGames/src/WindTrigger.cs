/*
 * While an accepted character is inside, applies wind. Snow particle animators tagged FX_SNOW
 * receive WindSpeed scaled by windFxForceScale as their force and start emitting. The ambient_wind
 * audio ramps up in pitch and volume, and the character's flight skill gets WindSpeed. When the
 * object recorded in LastActiveGameObject leaves, emission stops, the audio ramps down and the
 * flight wind returns to zero. Start collects the audio source and animators once. The two ramps
 * are coroutines started by name, so each one can stop the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindTrigger : MonoBehaviour
{
	public CharacterType Character = CharacterType.Controlled;

	public Vector3 WindSpeed = Vector3.zero;
	public float windFxForceScale = 50f;
	
	private AudioSource ambient_wind;
	
	/// <summary>
	/// Holds one zero entry per snow object, at the same index as snowFxList.
	/// </summary>
	private List<Vector3> savedFxForceList	= new List<Vector3>();
	private List<ParticleAnimator> snowFxList = new List<ParticleAnimator>();

	/// <summary>
	/// Gets the lasts game object (character) used for the activation of the trigger.
	/// </summary>
	/// <value>The last active game object.</value>
	public GameObject LastActiveGameObject { get; protected set; }

	void Start()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("ambient_wind");		
		
		if(obj != null)
		{
			ambient_wind = obj.GetComponent<AudioSource>();
		}
		
		GameObject[] objs = GameObject.FindGameObjectsWithTag("FX_SNOW");
		
		if(objs == null)
		{
			return;
		}
		
		this.savedFxForceList.Clear();
		this.snowFxList.Clear(); 

		foreach(GameObject t in objs)
		{
			this.snowFxList.Add(t.GetComponent<ParticleAnimator>());
			this.savedFxForceList.Add(Vector3.zero);
		}
	}

	void OnTriggerEnter(Collider col)
	{ 
		GameObject go;
		if (isCorrectObject(col, out go))
		{
			LastActiveGameObject = go;
			Activate();	
		}	
	}

	void OnTriggerExit(Collider col)
	{
		GameObject go;
		if (isCorrectObject(col, out go))
		{
			// Only the object that activated the wind can end it; another character leaving does
			// not.
			if (this.LastActiveGameObject != go)
			{
				return;
			}

			// Deactivate reads LastActiveGameObject, so it has to run before the field is cleared.
			Deactivate();

			LastActiveGameObject = null;	
		}

	}

	void Activate()
	{
		for(int i = 0; i < this.snowFxList.Count; i++)
		{
			// With WindSpeed (1, 0, 0) and a scale of 50, each animator's force becomes (50, 0,
			// 0).
			this.snowFxList[i].force = this.WindSpeed * windFxForceScale;
			this.snowFxList[i].particleEmitter.enabled = true;
			this.snowFxList[i].particleEmitter.emit = true;
		}
		
		if (ambient_wind != null)
		{
			// The names must match the method names exactly, including DrecreaseWindIntensity,
			// because StopCoroutine with a string only stops coroutines that were started by that
			// same string.
			StopCoroutine("DrecreaseWindIntensity");
			StartCoroutine("IncreaseWindIntensity");
		}

		// LastActiveGameObject must already hold the character. The same WindSpeed goes to its
		// flight skill, when it has a PlatformerController.
		PlatformerController pc = LastActiveGameObject.GetComponent<PlatformerController>();
		if (pc != null) pc.flightSkill.windSpeed = this.WindSpeed;
	}

	void Deactivate()
	{
		for(int i = 0; i < this.snowFxList.Count; i++)
		{
			this.snowFxList[i].particleEmitter.emit = false;
		}

		if (ambient_wind != null)
		{
			StopCoroutine("IncreaseWindIntensity");
			StartCoroutine("DrecreaseWindIntensity");
		}

		PlatformerController pc = LastActiveGameObject.GetComponent<PlatformerController>();
		if (pc != null) pc.flightSkill.windSpeed = Vector3.zero;
	}

	IEnumerator IncreaseWindIntensity()
	{  
		// The loop runs only while both pitch and volume are below their targets. Each frame moves
		// them a fraction deltaTime × 1.5 of the way. At 60 fps that is 0.025, so a volume of 0.05
		// becomes 0.0525.
		while (ambient_wind.pitch < 1.5f && ambient_wind.volume < 0.15f)
		{
			ambient_wind.pitch = Mathf.Lerp(ambient_wind.pitch, 1.5f, Time.deltaTime * 1.5f);
			ambient_wind.volume = Mathf.Lerp(ambient_wind.volume, 0.15f, Time.deltaTime * 1.5f);

			yield return null;
		}
	}

	IEnumerator DrecreaseWindIntensity()
	{		
		// This mirrors the increase, easing toward pitch 1 and volume 0.05, and stops once either
		// one reaches its floor.
		while (ambient_wind.pitch > 1f && ambient_wind.volume > 0.05f)
		{
			ambient_wind.pitch = Mathf.Lerp(ambient_wind.pitch, 1f, Time.deltaTime * 1.5f);
			ambient_wind.volume = Mathf.Lerp(ambient_wind.volume, 0.05f, Time.deltaTime * 1.5f);

			yield return null;
		}
	}

	/// <summary>
	/// Uses the same acceptance rules as OnCharacterEnterTrigger. Accepted character colliders
	/// report their parent object holding the PlatformerController.
	/// </summary>
	bool isCorrectObject(Collider col, out GameObject go)
	{
		go = col.gameObject;

		// Ignore player collisions.
		if (col.GetComponent<PlatformerController>())
		{
			return false;
		}
		
		if (Character == CharacterType.Any || Character == CharacterType.Enemy)
		{
			if (col.gameObject.GetComponent<Enemy>())
			{
				return true;
			}
		}
		
		if (col.transform.parent == null ||
		    col.name == "Hands" ||
		    col.name == "CeilingListener")
		{
			return false;
		}
		
		PlatformerController pc = col.transform.parent.GetComponent<PlatformerController>();
		
		if (!pc)
		{
			return false;
		}
		
		go = pc.gameObject;
		
		if (Character == CharacterType.Any)
		{
			return pc != null;
		}
		
		if (Character == CharacterType.Controlled)
		{
			return pc != null && PlatformerController.GetControlled() == pc;
		}
		
		if (Character == CharacterType.Father)
		{
			// Look on the characetr's parent
			return pc.IsFather();
		}
		
		if (Character == CharacterType.Son)
		{
			return pc.IsSon();
		}
		
		if (Character == CharacterType.FatherControlled)
		{
			return pc.IsFather() && pc.IsControlled();
		}
		
		if (Character == CharacterType.SonControlled)
		{
			return pc.IsSon() && pc.IsControlled();
		}
		
		return false;
	}
}
