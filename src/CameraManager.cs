/*
 * Keeps the camera framing the player together with any "Enemy"-tagged Character on layer 10
 * within enmDistance of the player. After Init, Tick rebuilds the target list every frame. Move
 * then slides the camera toward the centre of the targets' bounds plus offset. Zoom eases that
 * same offset toward a height and depth that grow with how far apart the targets are. Pressing Y
 * switches between two fixed rotations and starting offsets.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraManager : MonoBehaviour
{
    public Vector3 offset;
    public float damp;

    public GameObject rainFX;
    public List<Transform> targets;
    PlayerManager plManager;
    private Vector3 velocity;
    private Vector3 zoomVelocity;
    public bool cameraIsometric;

    public float divisor = 10f;
    public float minZoom = 60f;
    public float maxZoom = 120f;

    public float divisorZ = 10f;
    public float minZoomZ = 60f;
    public float maxZoomZ = 120f;

    public float enmDistance = 10f;

    public void Init(PlayerManager _plManager)
    {
        plManager = _plManager;
        UpdateTargets();
    }

    public void Tick(float delta)
    {
        // GetKeyUp fires once on release, so holding Y toggles only once. Zoom later eases y and z
        // of the new offset, but the x set here stays.
        if (Input.GetKeyUp(KeyCode.Y)) {
            cameraIsometric = !cameraIsometric;

            if (cameraIsometric) {
                transform.localRotation = Quaternion.Euler(new Vector3(70f, 45f, 0f));
                offset = new Vector3(-3f, 8, -2);
            } else {
                transform.localRotation = Quaternion.Euler(new Vector3(60f, 0, 0f));
                offset = new Vector3(0, 6f, -4);
            }
        }

        if (targets.Count == 0) {
            targets.Add(plManager.transform);
        }

        UpdateTargets();

        Move();
        Zoom();
    }

    public void SetRain(bool state)
    {
        rainFX.SetActive(state);
    }

    void Move()
    {
        Vector3 p = GetCenterPoint();

        p += offset;

        transform.position = Vector3.SmoothDamp(transform.position, p, ref velocity, damp);
    }

    void Zoom()
    {
        Vector3 center;

        center = offset;

        // With one target the offset eases to y 5 and z -3. With more, e.g. spread 5 and divisor
        // 10 gives t 0.5, so y = Lerp(60,120,0.5) = 90 and z = -90. Lerp clamps t, so any spread
        // beyond divisor stays at maxZoom.
        if (targets.Count == 1) {
            center.y = 5f;
            center.z = -3f;
        } else {
            center.y = Mathf.Lerp(minZoom, maxZoom, GetGreatestDistance() / divisor);
            center.z = -Mathf.Lerp(minZoomZ, maxZoomZ, GetGreatestDistance() / divisorZ);
        }

        offset = Vector3.SmoothDamp(offset, center, ref zoomVelocity, damp);
    }

    Vector3 GetCenterPoint()
    {
        if (targets.Count == 1) {
            return targets[0].position;
        }

        // The box starts at zero size on the first target and grows to enclose every non-null
        // target. Its centre is the midpoint of the extremes, not the average position.
        var bounds = new Bounds(targets[0].position, Vector3.zero);
        for (int i = 0; i < targets.Count; i++) {
            if (targets[i] != null) {
                bounds.Encapsulate(targets[i].position);
            }
        }
        return bounds.center;
    }

    float GetGreatestDistance()
    {
        var bounds = new Bounds(targets[0].position, Vector3.zero);
        for (int i = 0; i < targets.Count; i++) {
            if (targets[i] != null) {
                bounds.Encapsulate(targets[i].position);
            }
        }
        // Spread is the larger horizontal side of the box; height differences are ignored.
        float size = bounds.size.x;
        if (size < bounds.size.z) {
            size = bounds.size.z;
        }
        return size;
    }

    void UpdateTargets()
    {
        // The list is rebuilt each call, so enemies that leave the sphere drop out. The Contains
        // check stops an enemy with several colliders from being added twice.
        targets.Clear();

        if (GameController.Instance.player != null) {
            targets.Add(GameController.Instance.player.transform);
        }

        int layerMask = 1 << 10;
        Collider[] hitColliders = Physics.OverlapSphere(GameController.Instance.player.transform.position, enmDistance, layerMask);
        foreach (Collider obj in hitColliders) {
            if (obj.CompareTag("Enemy")) {
                Character tmpEnemy = obj.GetComponent<Character>();

                if (tmpEnemy != null && !targets.Contains(tmpEnemy.transform)) {
                    targets.Add(tmpEnemy.transform);
                }
            }
        }
    }
}
