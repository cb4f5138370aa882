/*
 * Bends a chain of child transforms toward a target point, which FishingPole sets to the line end.
 * Awake walks the first-child chain from this transform to build the bones, ordered tip first, and
 * gives each a stiffness from the curve based on its place along the chain. UpdateIK copies the
 * transforms into working values and runs the set number of iterations. Each iteration has a
 * tip-to-root pass that aims the bones at the target and a root-to-tip pass that rebuilds
 * positions from rotations with the root pinned. The result is then written back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FishingPole_IK : MonoBehaviour
{
    public class Bone
    {
        public Transform transform;
        public Vector3 pos;
        public Quaternion rot;
        public float length;
        public float stiffness;
    }

    List<Bone> bones = new List<Bone>();
    Vector3 end_pos = Vector3.zero;
    public Vector3 rot_offset_euler = Vector3.zero;

    public bool enable_IK = false;

    public AnimationCurve stiffness_curve;

    float total_length = 0f;
    public float IK_strength = 1f;
    public int iterations = 1;

    Quaternion bone_rot_offset = Quaternion.identity;

    private void Awake()
    {
        bone_rot_offset = Quaternion.Euler(rot_offset_euler);
        AddBoneRecursive(ref bones, transform);
        end_pos = bones[0].transform.GetChild(0).position;
        total_length = GetTotalLength(ref bones);

        SetBoneStiffness(ref bones, stiffness_curve, total_length);
    }

    public void SetIK_Position(Vector3 pos)
    {
        end_pos = pos;
    }
    public Vector3 GetIK_Position()
    {
        return end_pos;
    }

    static float GetTotalLength(ref List<Bone> bones)
    {
        float sum = 0f;
        for(int i = 0; i < bones.Count; i++)
        {
            sum += bones[i].length;
        }

        return sum;
    }
    static void SetBoneStiffness(ref List<Bone> bones, AnimationCurve curve, float total_length)
    {
        // Stiffness is sampled by cumulative length from the tip: bones of lengths 1, 1 and 2
        // (total 4) sample the curve at 0.25, 0.5 and 1.0.
        float sum = 0f;
        for(int i = 0; i < bones.Count; i++)
        {
            sum += bones[i].length;
            float curve_t = sum / total_length;
            bones[i].stiffness = Mathf.Clamp01(curve.Evaluate(curve_t));
        }
    }

    public void UpdateIK(float delta_time)
    {
        if (bones == null || bones.Count == 0) { return; }

        GetRealPositions();

        for (int i = 0; i < iterations; i++)
        {
            EndToRoot(delta_time);
            RootToEnd();
        }

        SetRealPositions();
    }

    void GetRealPositions()
    {
        for(int i = bones.Count - 1; i >= 0;i--)
        {
            bones[i].pos = bones[i].transform.position;
            bones[i].rot = bones[i].transform.rotation;
        }
    }

    void SetRealPositions()
    { 
        for(int i = bones.Count - 1; i >= 0; i--)
        {
            bones[i].transform.position = bones[i].pos;
            bones[i].transform.rotation = bones[i].rot;
        }
    }

    void EndToRoot(float delta_time)
    {
        Vector3 next_bone_pos = end_pos;

        for (int i = 0; i < bones.Count - 1; i++)
        {
            Vector3 dir = bones[i].pos - next_bone_pos;
            float mag = dir.magnitude;
            dir = dir.normalized;

            // Just take the direction from next bone to this bone
            bones[i].rot = Quaternion.LookRotation(dir)* bone_rot_offset;

            // The direction it SHOULD be facing
            Vector3 i_dir = bones[i + 1].rot * Quaternion.Inverse( bone_rot_offset) * Vector3.forward;
            // bones[i + 1] has not been updated yet in this pass, so this is its rotation from the
            // previous pass or from the transforms.
            Quaternion des_rot = bones[i + 1].rot;

            if (enable_IK)
            {
                // Stiffness 1 copies the next bone's rotation; IK_strength then blends from that
                // rotation (0) to the stiffness result (1), and Slerp clamps both weights to 0..1.
                bones[i].rot = Quaternion.Slerp(bones[i].rot, des_rot, bones[i].stiffness);
                bones[i].rot = Quaternion.Slerp(des_rot, bones[i].rot, IK_strength);
            }
            else
            {
                bones[i].rot = des_rot;
            }

            // Slides the bone along the aim line so it sits exactly its length from the next
            // point: at distance 3 with length 1, it moves 2 toward the target.
            bones[i].pos -= dir * (mag - bones[i].length);
            next_bone_pos = bones[i].pos;
        }
    }

    void RootToEnd()
    {
        Vector3 prev_bone_pos = transform.position;

        for (int i = bones.Count - 1; i >= 0; i--)
        {
            bones[i].pos = prev_bone_pos;

            Vector3 dir = bones[i].rot * Quaternion.Inverse( bone_rot_offset) * Vector3.forward;

            // Forward points from the tip side toward this bone, so stepping back along it by the
            // bone's length places the next bone toward the tip.
            prev_bone_pos = bones[i].pos - dir * bones[i].length;
        }
    }


    static void AddBoneRecursive(ref List<Bone> bones, Transform transform)
    {
        // Only the first child is followed, and a transform without children adds no bone but
        // marks where the last bone ends; bones are added after the recursion, so the deepest
        // comes first.
        if (transform.childCount > 0)
        {
            Transform child = transform.GetChild(0);
            float length = (transform.position - child.position).magnitude;
            Bone new_bone = new Bone();
            new_bone.transform = transform;
            new_bone.length = length;
            new_bone.pos = transform.position;
            new_bone.rot = transform.rotation;
            AddBoneRecursive(ref bones, child);
            bones.Add(new_bone);
        }
    }
}
