/*
 * Each frame, the renderer is enabled only when dive mode equals show. The optional collider
 * follows the same rule only while in-game button colliders are enabled; otherwise it keeps its
 * state.
 */
using UnityEngine;

public class VisibleInDiveMode : MonoBehaviour {

    private Renderer _renderer;
    private Collider _collider;
    public bool show = true;

    private void Start()
    {
        _renderer = GetComponent<Renderer>();
        _collider = GetComponent<Collider>();
    }

    private void Update()
    {
        if (show)
        {
            _renderer.enabled = PlaneSteering.diveMode;
            if (_collider != null && PlaneSteering.AreInGameButtonsCollidersEnabled())
            {
                _collider.enabled = PlaneSteering.diveMode;
            }
        }
        else
        {
            _renderer.enabled = !PlaneSteering.diveMode;
            if (_collider != null && PlaneSteering.AreInGameButtonsCollidersEnabled())
            {
                _collider.enabled = !PlaneSteering.diveMode;
            }
        }
    }
}
