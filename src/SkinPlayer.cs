/*
 * Changes the player's look by stitching the selected head and body prefabs onto the avatar's
 * skeleton, and applies the selected pet.
 */
using UnityEngine;

public class SkinPlayer : MonoBehaviour
{
    public GameObject avatar;
    public Transform placeholder;

    GameObject currHead;
    GameObject currBody;
    Stitcher stitcher;

    private void Awake() {
        stitcher = new Stitcher(avatar);
        if (placeholder != null) {
            SkinnedMeshRenderer[] meshes = placeholder.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i=0; i<meshes.Length; i++) {
                // Removes the placeholder's meshes so only the stitched parts are drawn.
                meshes[i].sharedMesh = null;
            }
        }
    }

    public void Equip() {
        SkinData headData = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Head);
        if (headData != null) {
            if (currHead != null) {
                Destroy(currHead);
            }

            // A temporary copy is stitched onto the avatar and then destroyed, and only the result
            // returned by Stitch is kept.
            GameObject tempHead = Instantiate(headData.prefab);
            currHead = stitcher.Stitch(tempHead, avatar);
            Destroy(tempHead);
        }

        SkinData bodyData = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Body);
        if (bodyData != null) {
            if (currBody != null) {
                Destroy(currBody);
            }

            GameObject tempBody = Instantiate(bodyData.prefab);
            currBody = stitcher.Stitch(tempBody, avatar);
            Destroy(tempBody);
        }

        PetUpgrade petData = UpgradesManager.Instance.GetSelectedPet();
        if (petData != null) {
            GameController.Instance.player.plCharacter.SetPet(petData);
        }
    }
}
