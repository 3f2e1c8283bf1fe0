/*
 * Wipes dirt off a part mesh where the pointer touches it, by easing the mesh's vertex colors
 * toward transparent black. Init must run first to bind the part's MeshFilter and camera and
 * create the index set. After that, each Update that sees a touch casts a ray through the touch
 * point. ApplyHit then recolors the vertices near that ray and records those whose alpha is close
 * to zero, so callers can measure how much of the part is clean.
 */
using System.Collections.Generic;
using Common.Utils;
using UnityEngine;

namespace Mechanic
{
    public class CleanInput : MonoBehaviour
    {
        const float PAINT_SPEED = 1f;
        const float PAINT_SIZE_DIVIDENT = 2f;
        MeshFilter partFilter;
        Camera cam;
        CurrentInputInfo inputInfo;

        /// <summary>
        /// Indices are only ever added, so a vertex stays counted once it has been clean.
        /// </summary>
        public HashSet<int> cleanVerticesIndices { get; private set; }

        public void Init(GameObject part, Camera partcamera, float hitDist)
        {
            partFilter = part.GetComponent<MeshFilter>();
            this.cam = partcamera;
            cleanVerticesIndices = new HashSet<int>();
        }

        void Update()
        {
            inputInfo = PlayerInputInfo.inputInfo;

            if (inputInfo.TouchDetected())
            {
                Ray r = cam.ScreenPointToRay(inputInfo.position);
                ApplyHit(r.origin, r.direction);
            }
        }

        void ApplyHit(Vector3 origin, Vector3 direction)
        {
            Mesh mesh = partFilter.sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Color cleanColor = new Color(0f, 0f, 0f, 0f);
            Color[] colors = mesh.colors;

            // Radius is half the largest bounds axis in world space, like the distances below.
            float radius = Vector3.Scale(mesh.bounds.size, partFilter.transform.lossyScale).BiggestAxis() / 2;

            for (int i = 0; i < vertices.Length; i++)
            {
                Color previousColor = colors[i];
                // Calculate distance from ray to vertex
                float distance = Vector3.Cross(direction, partFilter.transform.TransformPoint(vertices[i]) - origin).magnitude;

                if (distance < radius)
                {
                    // Falloff example: a vertex on the ray gets t = 1 for the ease, and one at
                    // half the radius gets t = 0.5, so the centre of the touch cleans fastest.
                    float alpha = 1.0f - (distance / radius);
                    alpha = alpha * PAINT_SPEED;
                    var newColor = Easing.EaseColor(EaseType.InSine, previousColor, cleanColor, alpha);

                    colors[i] = newColor;
                }
                else
                {
                    colors[i] = previousColor;
                }

                // Threshold example: a vertex whose alpha reaches 0.08 is counted as clean, and
                // one at 0.12 is not yet.
                if (Mathf.Abs(colors[i].a - cleanColor.a) < 0.1f)
                    cleanVerticesIndices.Add(i);
            }

            mesh.colors = colors;
        }

    }
}
