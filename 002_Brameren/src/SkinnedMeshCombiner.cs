/*
 * Merges every child SkinnedMeshRenderer into one on this object at Start. It concatenates the
 * bone lists and offsets each bone weight, combines the meshes in world space, and packs their
 * main textures into one atlas. It then maps each mesh's UVs into its texture's atlas rectangle
 * and builds a single material using the first renderer's shader.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinnedMeshCombiner : MonoBehaviour
{
    void Start()
    {
        // Fetch all skinned mesh renderers
        SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>();

        List<Transform> transforms = new List<Transform>();
        List<BoneWeight> boneWeights = new List<BoneWeight>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Texture2D> textures = new List<Texture2D>();
        int numSubMeshes = 0;

        foreach (SkinnedMeshRenderer smr in smrs)
        {
            numSubMeshes += smr.sharedMesh.subMeshCount;
        }
        int[] uvLookup = new int[numSubMeshes];

        // Bone indices are shifted by the number of bones already collected: if the first renderer
        // has 20 bones, a second renderer's boneIndex0 of 3 becomes 23, its position in
        // transforms.
        int bonesOffset = 0;
        for (int i = 0; i < smrs.Length; i++)
        {
            // Collect bone weights
            SkinnedMeshRenderer smr = smrs[i];
            BoneWeight[] meshBoneweight = smr.sharedMesh.boneWeights;
            foreach (BoneWeight bw in meshBoneweight)
            {
                BoneWeight tempBoneWeight = bw;
                tempBoneWeight.boneIndex0 += bonesOffset;
                tempBoneWeight.boneIndex1 += bonesOffset;
                tempBoneWeight.boneIndex2 += bonesOffset;
                tempBoneWeight.boneIndex3 += bonesOffset;
                boneWeights.Add(tempBoneWeight);
            }
            bonesOffset += smr.bones.Length;

            // Collect bone transforms
            Transform[] bones = smr.bones;
            foreach (Transform bone in bones)
                transforms.Add(bone);

            // Collect all textures in use
            if (smr.material.mainTexture != null)
                textures.Add(smrs[i].GetComponent<Renderer>().material.mainTexture as Texture2D);
            else
                textures.Add(new Texture2D(1, 1));

            // Collect combine instance
            CombineInstance ci = new CombineInstance();
            ci.mesh = smr.sharedMesh;
            // The vertex count tells the UV loop where each mesh's vertices end in the combined
            // vertex array.
            uvLookup[i] = ci.mesh.vertexCount;
            // Baking each renderer's world matrix matches the bind poses built from world-to-local
            // matrices below.
            ci.transform = smr.transform.localToWorldMatrix;
            combineInstances.Add(ci);

            // Destroy is deferred to the end of the frame, so smrs[0] can still be read after this
            // loop.
            Destroy(smr.gameObject);
        }

        // Build the list of World => Local matrices
        List<Matrix4x4> bindposes = new List<Matrix4x4>();
        for (int i = 0; i < transforms.Count; i++)
        {
            // Each bone's current world-to-local matrix becomes its bind pose, so the present pose
            // is the rest pose.
            bindposes.Add(transforms[i].worldToLocalMatrix);
        }

        // Save some properties that should be copied from the current
        // skinned mesh renderer
        UnityEngine.Rendering.LightProbeUsage lpu = smrs[0].lightProbeUsage;
        Shader originalShader = smrs[0].sharedMaterial.shader;

        // Create a new skinned mesh renderer with combined data
        SkinnedMeshRenderer finalSMR = gameObject.AddComponent<SkinnedMeshRenderer>();
        finalSMR.sharedMesh = new Mesh();
        // The meshes are merged into one submesh and transformed by their matrices, and vertices
        // are concatenated in renderer order.
        finalSMR.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);
        finalSMR.lightProbeUsage = lpu;

        // Build texture atlas
        Texture2D tempAtlas = new Texture2D(128, 128);
        // The rectangles come back normalised and in the same order as textures, so rects[n]
        // belongs to the n-th renderer.
        Rect[] rects = tempAtlas.PackTextures(textures.ToArray(), 0);
        Vector2[] uvs = finalSMR.sharedMesh.uv;
        Vector2[] uvs2 = new Vector2[uvs.Length];
        int currentSubMesh = 0;

        int offset = 0;
        for( int k = 0; k < uvs2.Length; k++ )
		{
            // Lerp moves the UV into the atlas rectangle: with xMin 0.5, xMax 1 and uv.x 0.25 the
            // result is 0.625.
            uvs2[k].x = Mathf.Lerp( rects[currentSubMesh].xMin , rects[currentSubMesh].xMax , uvs[k].x );
            uvs2[k].y = Mathf.Lerp( rects[currentSubMesh].yMin , rects[currentSubMesh].yMax , uvs[k].y );
            
            // Moves on after a mesh's last vertex: with counts 100 and 50, k=99 switches to index
            // 1 (offset 100), then k=149 passes 150.
            if( k + 1 >= uvLookup[currentSubMesh] + offset )
			{
                offset += uvLookup[currentSubMesh];
                currentSubMesh++;
			}
        }

	    Material combinedMaterial = new Material(originalShader);
	    combinedMaterial.mainTexture = tempAtlas;

        //Assigning the new mesh
        finalSMR.sharedMesh.uv = uvs2;
        finalSMR.sharedMaterial = combinedMaterial;

        // Assign bone data
        finalSMR.bones = transforms.ToArray();
        finalSMR.sharedMesh.boneWeights = boneWeights.ToArray();
        // Bone weights and bind poses must match the order of finalSMR.bones for skinning to line
        // up.
        finalSMR.sharedMesh.bindposes = bindposes.ToArray();

        // Make everything recalculate right away
        finalSMR.sharedMesh.RecalculateBounds();
    }
}
