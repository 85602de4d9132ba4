/*
 * Turns a box trigger into a switch for the objects at /Crate and /Platform. It counts how many of
 * them are inside, calls TriggerEnter on every registered Triggerable at each entry, and calls
 * TriggerExit only when the count falls to zero. With visibleParticles set, a particle cloud
 * filling the box is recolored or dispersed on entry and restored on exit or by ResetParticles.
 * Events are ignored while LevelManager reports paused.
 */
using UnityEngine;
using System.Collections.Generic;


public class BoxTrigger : MonoBehaviour {
	
	public bool visibleParticles;
	public int id;
	public GameObject particleFrame;
	public bool ChangeColorOnEnter;
	public bool ChangeColorOnExit;
	public bool DisperseOnEnter;
	public Color[] ParticleTriggeredColors;
	public Vector3 ParticleRandomForce;
	public Vector3 ParticleStaticForce;
	
	private GameObject  _particles;
	private GameObject  _crate = null;
	private GameObject  _platform = null;
	private int			_objectsInTrigger = 0;
	private ParticleAnimator _particleAnim;
	private bool		_particlesTriggered;
	private Color[]     _normalColors;

	private List<Triggerable> _triggers = new List<Triggerable>();
	
	void Start () {
		
		if (visibleParticles == true) {
			BoxCollider box = GetComponent<BoxCollider>();
			// The clone is parented here and given the collider's center and size as its local
			// position and scale, so the cloud covers the box.
			_particles = (GameObject)GameObject.Instantiate(particleFrame, Vector3.zero, Quaternion.identity);				
			_particles.transform.parent = transform;
			_particles.transform.localPosition = box.center;
		    _particles.transform.localRotation = Quaternion.identity;
			_particles.transform.localScale = box.size;
		 	// Emitting and then simulating one second makes the cloud visible from the first
		 	// frame.
		 	_particles.particleEmitter.Emit();
          	_particles.particleEmitter.Simulate(1.0f);
		
			_particleAnim = _particles.GetComponent<ParticleAnimator>();
			
			// The original colors are kept so that exit and ResetParticles can restore them.
			_normalColors = _particleAnim.colorAnimation;
			_particlesTriggered = false;
		}
		
		_objectsInTrigger = 0;		
		
	}
	
	public void AddTriggerable(Triggerable obj) {
		_triggers.Add(obj);
	}
	
	public void RemoveTriggerable(Triggerable obj) {
		_triggers.Remove(obj);
	}
	
	public void ResetParticles() {
		_particlesTriggered = false;
		_objectsInTrigger = 0;
		if (_particleAnim != null) {
			_particleAnim.colorAnimation = _normalColors;
			_particleAnim.rndForce = new Vector3(0,0,0);
			_particleAnim.force = new Vector3(0,0,0);
			_particles.particleEmitter.ClearParticles();
      		_particles.particleEmitter.emit = true;
      		_particles.particleEmitter.Emit();
      		_particles.particleEmitter.Simulate(1.0f);			
		}
	}

	void OnTriggerEnter(Collider other) {
       	if (LevelManager.Instance.paused) {
        	return;	
        }
        
		// Looked up lazily by root path; if either object is missing it stays null and is searched
		// for again on the next event.
		if (_crate == null) {
			_crate = GameObject.Find("/Crate");
		}
		
		if (_platform == null) {
			_platform = GameObject.Find("/Platform");
		}
		
		if (other.gameObject == _crate || other.gameObject == _platform) {
			_objectsInTrigger++;
			foreach (Triggerable t in _triggers) {
				t.TriggerEnter ();
			}
			if (visibleParticles) {
				// Triggered colors replace the animation only when exactly five are given;
				// otherwise the colors are left alone.
				if (ChangeColorOnEnter && ParticleTriggeredColors.Length == 5) {
					_particleAnim.colorAnimation = ParticleTriggeredColors;
				}
				// Dispersal fires once: emission stops and the forces scatter the cloud, which
				// stays that way until ResetParticles clears the flag.
				if (!_particlesTriggered && DisperseOnEnter) {						
					_particleAnim.rndForce = ParticleRandomForce;
					_particleAnim.force = ParticleStaticForce;		
					_particles.particleEmitter.emit = false;
					_particlesTriggered = true;					
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
     	if (LevelManager.Instance.paused) {
         	return;	
        }
        
		if (_crate == null) {
			_crate = GameObject.Find("/Crate");
		}
		
		if (_platform == null) {
			_platform = GameObject.Find("/Platform");
		}		
		
		if (other.gameObject == _crate || other.gameObject == _platform) {
			_objectsInTrigger--;
			// Using <= 0 means an exit whose entry was skipped while paused still ends the
			// trigger.
			if (_objectsInTrigger <= 0) {
				foreach (Triggerable t in _triggers) {
					t.TriggerExit ();		
				}
				if (ChangeColorOnExit && visibleParticles) {
					_particleAnim.colorAnimation = _normalColors;
				}
			}
		}	
   	}
	
	public void OnDrawGizmos(){	
		BoxCollider collider = GetComponent<BoxCollider>();
    	if(collider!=null){
          	Gizmos.matrix = Matrix4x4.TRS(
                transform.position + collider.center,
                collider.transform.rotation,
                Vector3.one
            );
            Color color = Color.red;
            color.a = 0.25f;
            Gizmos.color = color;
            Vector3 scale = transform.lossyScale;
            scale.x *= collider.size.x;
            scale.y *= collider.size.y;
            scale.z *= collider.size.z;
            Gizmos.DrawCube(Vector3.zero, scale);	
			Gizmos.color = Color.white;
          }
      }
}
