/*
 * Marks one point on a district's loop. In Awake it adds itself to the parent district and gets a
 * fully frozen rigidbody. The district's Init later sets its index and tag.
 */
using UnityEngine;

public class DistrictWaypoint : MonoBehaviour
{
    [SerializeField] private int _index;

    private BaseDistrict _districtParent;
    private Transform _trns;

    public Vector3 Position { get { return _trns.position; } }

    public Transform Trns { get { return _trns; } }

    public int Index { get { return _index; } }

    private void Awake()
    {
        _trns = transform;

        _districtParent = _trns.parent.GetComponent<BaseDistrict>();
        if (!_districtParent)
        {
            Debug.LogError("Waypoint must be a child of district script.");
            return;
        }

        _districtParent.AddWaypoint(this);

        // A rigidbody lets trigger contacts with entities be reported; frozen and gravity-less,
        // the waypoint never moves.
        Rigidbody rig = gameObject.AddComponent<Rigidbody>();
        rig.useGravity = false;
        rig.freezeRotation = true;
        rig.constraints = RigidbodyConstraints.FreezeAll;
    }

    public void Init(int index, string wTag)
    {
        _index = index;
        tag = wTag;
    }
}
