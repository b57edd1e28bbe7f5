/*
 * Keeps an orthographic child camera zoomed so every active target fits. FixedUpdate smoothly
 * damps the size toward FindRequiredSize, while SetStartSize snaps straight to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraControl : MonoBehaviour
{
    public Transform[] targets;
    public float m_DampTime = 0.2f;
    public float m_ScreenEdgeBuffer = 4f;
    public float m_MinSize = 6.5f;

    private Camera _camera;
    private float zoomSpeed;

    private void Awake()
    {
        _camera = GetComponentInChildren<Camera>();
    }

    private void FixedUpdate()
    {
        Zoom();
    }

    private void Zoom()
    {
        float requiredSize = FindRequiredSize();
        _camera.orthographicSize = Mathf.SmoothDamp(_camera.orthographicSize, requiredSize, ref zoomSpeed, m_DampTime);
    }

    // Zoom based on the positions of the active players
    private float FindRequiredSize()
    {
        // This is the local origin, so offsets are measured from the rig itself rather than from
        // the targets' average.
        Vector3 average = transform.InverseTransformPoint(transform.position);

        float size = 0f;

        for(int i = 0; i < targets.Length; i++)
        {
            if(!targets[i].gameObject.activeSelf)
            continue;

            Vector3 targetLocalPos = transform.InverseTransformPoint(targets[i].position);

            Vector3 target = targetLocalPos - average;

            size = Mathf.Max(size, Mathf.Abs(target.y));
            // Horizontal offset is divided by aspect to turn width into half-height: at aspect 2,
            // a target 10 units out needs size 5.
            size = Mathf.Max(size, Mathf.Abs(target.x) / _camera.aspect);
        }

        size += m_ScreenEdgeBuffer;

        size = Mathf.Max(size, m_MinSize);

        return size;
    }

    //  Starting zoom level
    public void SetStartSize()
    {
        _camera.orthographicSize = FindRequiredSize();
    }
}
