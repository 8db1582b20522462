/*
 * Editor context-menu operation that gathers this object's descendants, inactive ones included, by
 * whether they carry a SpriteRenderer, MeshRenderer or ParticleSystem, records a world-space
 * snapshot of each, and then pulls far-back sprite and mesh objects closer along local z.
 * Transforms with none of those components are gathered separately. All lists are rebuilt on every
 * call, so nothing carries over between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SortingSceneComponent : MonoBehaviour
{

    [Serializable]
    public struct ChildInfo
    {
        public ChildInfo(Transform from)
        {
            rotation = from.rotation.eulerAngles;
            position = from.position;
            scale = from.lossyScale;
        }

        public Vector3 rotation;
        public Vector3 position;
        public Vector3 scale;
    }

    private List<Transform> objectsWithSprite;
    private List<Transform> objectsWithMesh;
    private List<Transform> objectsWithParticles;
    private List<Transform> parents;

    [ContextMenu("ResetLayer")]
    public void ResetLayer()
    {
        objectsWithSprite = new List<Transform>();
        objectsWithMesh = new List<Transform>();
        objectsWithParticles = new List<Transform>();
        parents = new List<Transform>();
        SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer ren in sr)
        {
            objectsWithSprite.Add(ren.transform);
        }
        MeshRenderer[] mr = gameObject.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer ren in mr)
        {
            objectsWithMesh.Add(ren.transform);
        }
        ParticleSystem[] pr = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem ren in pr)
        {
            objectsWithParticles.Add(ren.transform);
        }
        // GetComponentsInChildren includes this object's own transform, so the root can land in
        // the parents list.
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform ren in transforms)
        {
            if (ren.GetComponent<SpriteRenderer>() == null &&
                ren.GetComponent<MeshRenderer>() == null &&
                ren.GetComponent<ParticleSystem>() == null)
            {
                parents.Add(ren);
            }
        }
        List<ChildInfo> childSprites = new List<ChildInfo>();
        List<ChildInfo> childMesh = new List<ChildInfo>();
        List<ChildInfo> childParticles = new List<ChildInfo>();

        foreach (Transform child in objectsWithSprite)
        {
            childSprites.Add(new ChildInfo(child));
        }
        foreach (Transform child in objectsWithMesh)
        {
            childMesh.Add(new ChildInfo(child));
        }
        foreach (Transform child in objectsWithParticles)
        {
            childParticles.Add(new ChildInfo(child));
        }

        // A transform with both a SpriteRenderer and a MeshRenderer passes through both loops, so
        // its z is checked twice.
        foreach (Transform child in objectsWithSprite)
        {
            // Local rotation is saved, zeroed and restored around the position write, so it ends
            // as it was.
            Vector3 crot = child.localEulerAngles;
            child.localEulerAngles = new Vector3(0,0,0);
            float z = child.transform.localPosition.z;
            // Only local z above 80 is remapped, to 40 plus a hundredth: 120 becomes 41.2 while 80
            // stays 80, and 81 maps to 40.81, below 80.
            if (z > 80)
            {
                z = 40 + z / 100f;
            }
            child.localPosition = new Vector3(child.transform.localPosition.x, child.transform.localPosition.y, z);
            child.localEulerAngles = crot;
        }
        foreach (Transform child in objectsWithMesh)
        {
            Vector3 crot = child.localEulerAngles;
            child.localEulerAngles = new Vector3(0, 0, 0);
            float z = child.transform.localPosition.z;
            if (z > 80)
            {
                z = 40 + z / 100f;
            }
            child.localPosition = new Vector3(child.transform.localPosition.x, child.transform.localPosition.y, z);
            child.localEulerAngles = crot;
        }
    }
}
