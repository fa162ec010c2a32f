/*
 * Aims a crossbow each frame at the nearest collider that doesn't share its tag, found by a
 * 24-unit ray cast from an offset point along the parent's forward. Shots come from
 * `WithServerShoot`, which takes a bolt from the pool at the first child's position and sends it
 * the target. `LoadResources` loads the shared clip and bolt prefab and creates the pool; it must
 * run before `Start` assigns the clip.
 */
using UnityEngine;
public class CrossbowRoot : ComponentObject
{
    protected Transform InstBolt;

    protected Transform positionInstant;

    protected Transform trans;

    protected Ray ray;

    protected RaycastHit[] hits;

    protected int i;

    protected Vector3 changeRay;

    protected Vector3 direction;

    protected Target findTarget;

    protected static AudioClip clipCrossbow;

    protected static GameObject bolt;

    protected virtual void Awake()
    {
        // The ray starts 4 below and 2 to the side of the crossbow: (-2, -4, 0) for "Player1", (2,
        // -4, 0) otherwise.
        changeRay = (CompareTag("Player1") ? - 1 : 1) * Vector3.right * 2 - Vector3.up * 4;
        // The aim direction is taken once here from the parent and not updated later.
        direction = mainTransform.parent.forward;
    }

    protected virtual void Start()
    {
       mainSource.clip = clipCrossbow;
       positionInstant = mainTransform.GetChild(0);
    }
    
    protected virtual void Update()
    {
        Raycast(direction, mainTransform.position + changeRay);   
    }

    public void WithServerShoot(Transform target)
    {
        mainSource.Play();
        InstBolt = ObjectPool.Spawn(bolt, positionInstant.position, mainTransform.rotation).transform;
        InstBolt.Rotate(Vector3.up * 180);
        InstBolt.SendMessage("SetDirection",target);
    }

    private bool Raycast(Vector3 direction, Vector3 position)
    {
        ray.direction = direction;
        ray.origin = position;
        // Every hit within 24 units is returned; the loop below keeps the closest one whose tag
        // differs from this object's.
        hits = Physics.RaycastAll(ray, 24);
        findTarget.find = null;
        for(i = 0; i < hits.Length; i++)
        {
            trans = hits[i].transform;
            if(!trans.CompareTag(tag))
            {
                if(findTarget.find == null || findTarget.distance > hits[i].distance)
                {
                    findTarget.find = trans;
                    findTarget.distance = hits[i].distance;
                }
            }
        }
        if(findTarget.find != null)
        {
            mainTransform.LookAt(findTarget.find.position + Vector3.up * 1.2f);
            // After facing a point 1.2 above the target, this fixed rotation lines up the model's
            // axes.
            mainTransform.Rotate(270, 0, 180);
            return true;
        }
        else return false;
    }
    public static void LoadResources()
    {
        clipCrossbow = Resources.Load("Music/Building/05crossbowshoting") as AudioClip;
        bolt = Resources.Load("Prefabs/Bolt") as GameObject;
        // Two pooled bolts are created up front for all crossbows to share.
        ObjectPool.CreatePool(bolt, 2);
    }

    protected struct Target
    {
        public Transform find;

        public float distance;
    }
}
