/*
 * Turns its child districts on and off as "Detector"-tagged colliders enter and leave its trigger.
 * Start schedules a disable after one second, which a detector arriving first cancels. _disabled
 * tracks the current state, and SwitchDistricts flips it and passes it to every child.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistrictDetector : MonoBehaviour
{
    private bool _disabled;

    private List<BaseDistrict> _childDistricts = new List<BaseDistrict>();

    private bool _startDisablingInvoked;

    private float _startDelay = 1f;

    private void Awake()
    {
        Transform trns = transform;
        for (int i = 0; i < trns.childCount; i++)
        {
            // A child without a BaseDistrict adds a null entry.
            _childDistricts.Add(trns.GetChild(i).GetComponent<BaseDistrict>());
        }
    }

    private void Start()
    {
        Invoke("SwitchDistricts", _startDelay);
        _startDisablingInvoked = true;
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Detector"))
            return;

        // A detector inside at start-up cancels the pending disable, so these districts stay
        // enabled.
        if (_startDisablingInvoked)
        {
            CancelInvoke("SwitchDistricts");
            _startDisablingInvoked = false;
        }

        // Entering only re-enables and leaving only disables, so a repeated event never flips the
        // state twice.
        if (!_disabled)
            return;

        SwitchDistricts();
    }

    private void OnTriggerExit(Collider coll)
    {
        if (!coll.CompareTag("Detector"))
            return;

        if (_disabled)
            return;

        SwitchDistricts();
    }

    private void SwitchDistricts()
    {
        _disabled = !_disabled;

        foreach (BaseDistrict child in _childDistricts)
        {
            child.Disable(_disabled);
        }
    }
}
