/*
 * Caches this object's GameObject, Transform and common components on first access, so later reads
 * skip repeated lookups.
 */
using UnityEngine;

public class ComponentObject : MonoBehaviour {

	Transform MainTransform;
	AudioSource MainSource;
	GameObject MainGameObject;
	Animation MainAnimation;
	Renderer MainRenderer;

    public GameObject mainGameObject {
		get { 
			if (MainGameObject == null) {				
				MainGameObject = gameObject;
			}
			return MainGameObject; 
		}	
	}

	public Transform mainTransform {
		get { 
			if (MainTransform == null) {
				MainTransform = transform;
			}
			return MainTransform; 
		}
	}
	public AudioSource mainSource {
		get { 
			// Unity's overloaded null check also treats a destroyed cached component as null, so
			// the getter fetches it again; a missing component stays null and is looked up again
			// on every access.
			if (MainSource == null) {
				MainSource = GetComponent<AudioSource> ();
			}	
			return MainSource; 
		}	
	}	
	public Animation mainAnimation {
		get { 
			if (MainAnimation == null) {
				MainAnimation = GetComponent<Animation> ();
			}	
			return MainAnimation; 
		}	
	}

	public Renderer mainRenderer {
		get { 
			if (MainRenderer == null) {
				MainRenderer = GetComponent<Renderer> ();
			}	
			return MainRenderer; 
		}	
	}
}
