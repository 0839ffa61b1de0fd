// Stand-in for Stitcher (the community skinned-mesh script): puts a copy of clothing's skinned meshes on an avatar.
using UnityEngine;

public class Stitcher
{
    readonly GameObject avatar;

    public Stitcher(GameObject avatar)
    {
        this.avatar = avatar;
    }

    // A new object under the avatar, named like the source, with a copy of each of its skinned meshes.
    // Bones are not modelled (SkinnedMeshRenderer has none here), so nothing is matched to the avatar's skeleton.
    public GameObject Stitch(GameObject sourceClothing, GameObject targetAvatar)
    {
        if (targetAvatar == null)
        {
            targetAvatar = avatar;
        }

        GameObject clothing = new GameObject();
        clothing.name = sourceClothing.name;
        Attach(clothing.transform, targetAvatar.transform);

        foreach (SkinnedMeshRenderer source in sourceClothing.transform.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            GameObject part = new GameObject();
            part.name = source.gameObject.name;
            Attach(part.transform, clothing.transform);
            part.AddComponent<SkinnedMeshRenderer>().sharedMesh = source.sharedMesh;
        }

        return clothing;
    }

    static void Attach(Transform child, Transform parent)
    {
        child.SetParent(parent);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        child.localScale = Vector3.one;
    }
}
