/*
 * An Image that measures the UV bounds of its vertices whenever its mesh is rebuilt. It writes
 * them to the material's _UVRanges vector as minimum U, minimum V, U width and V height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace H.Framework.Windows.Shaders
{
    public class WindowGradientHelper : Image
    {
        public bool shouldRecalculateInEditMode;

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            base.OnPopulateMesh(toFill);

            CalculateUVRanges(toFill);
        }

        private void CalculateUVRanges(VertexHelper vertexHelper)
        {
            List<UIVertex> vertices = new List<UIVertex>();
            vertexHelper.GetUIVertexStream(vertices);

            // Starts at opposite extremes so the first vertex sets every bound, and duplicate
            // vertices from the triangle stream do not change the result.
            Vector4 xyMinMaxUV = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);

            foreach (UIVertex vertex in vertices)
            {
                Vector2 uv = vertex.uv0;

                if (uv.x < xyMinMaxUV.x)
                {
                    xyMinMaxUV.x = uv.x;
                }
                if (uv.x > xyMinMaxUV.z)
                {
                    xyMinMaxUV.z = uv.x;
                }

                if (uv.y < xyMinMaxUV.y)
                {
                    xyMinMaxUV.y = uv.y;
                }
                if (uv.y > xyMinMaxUV.w)
                {
                    xyMinMaxUV.w = uv.y;
                }
            }

            // Turns the maxima into ranges: UVs from 0.25 to 0.75 give x 0.25 and z 0.5.
            xyMinMaxUV.z = xyMinMaxUV.z - xyMinMaxUV.x;
            xyMinMaxUV.w = xyMinMaxUV.w - xyMinMaxUV.y;

            material.SetVector("_UVRanges", xyMinMaxUV);
        }
    }
}
