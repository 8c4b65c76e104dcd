using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Color = UnityEngine.Color;
using Object = UnityEngine.Object;

namespace Game
{
    /// <summary>
    ///     Editor representation of a shape with a vertex list.
    /// </summary>
    public abstract class BaseVertList : Onyx.OnyxBehavior, IEnumerable<Vector3>
    {
        #region Vars

        /// <summary>
        ///     The list of vertices forming this shape.
        /// </summary>
        [Tooltip("The list of vertices forming this shape.")]
        public List<Vector3> VertList = new List<Vector3>();

        /// <summary>
        ///     Should the preview point be drawn.
        /// </summary>
        [NonSerialized, HideInInspector] public bool DrawPreview = false;

        /// <summary>
        ///     The preview point that gets drawn when DrawPreview is true.
        /// </summary>
        [NonSerialized, HideInInspector] public Vector3 PreviewPoint = new Vector3();

        #endregion // Vars

        #region Public Methods

        /// <summary>
        ///     Gets the <see cref="Plane" /> to draw in.
        /// </summary>
        /// <returns>The plane to draw in.</returns>
        public abstract Plane GetDrawPlane();

        /// <summary>
        ///     Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        ///     A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through
        ///     the collection.
        /// </returns>
        public virtual IEnumerator<Vector3> GetEnumerator()
        {
            // Yields VertList directly, so adding or removing vertices while enumerating throws.
            return VertList.GetEnumerator();
        }

        /// <summary>
        /// Forwards to the virtual generic enumerator so subclass overrides also apply to
        /// non-generic enumeration.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        ///     Gets the color to use for drawing the gizmos.
        /// </summary>
        /// <returns>The color to use for drawing the gizmos.</returns>
        public virtual Color GetVertListGizmoColor()
        {
            return Color.red;
        }

        /// <summary>
        ///     Gets if this vert list is closed (last vert forms a line with the first vert).
        /// </summary>
        /// <returns>True if the vert list is closed, false if it's not (or doesn't matter).</returns>
        public virtual bool IsVertListClosed()
        {
            return true;
        }

        protected virtual void OnDrawGizmos()
        {
            // An empty list draws nothing, not even the preview point.
            if (VertList.Count > 0)
            {
                Vector3 prev = VertList[0];

                // Vertices are in local space; this matrix maps them to world space.
                // GetWorldToLocalMatrix gives the inverse for converting picked points back.
                Gizmos.matrix = GetLocalToWorldMatrix();
                Gizmos.color = GetVertListGizmoColor();

                for (int i = 1, iend = VertList.Count; i < iend; i++)
                {
                    Vector3 currv = VertList[i];
                    Gizmos.DrawLine(prev, currv);
                    prev = currv;
                }

                // The preview extends the open end, so a closed shape closes from the preview
                // point. With three vertices, the lines are v0-v1, v1-v2, v2-P and P-v0.
                if (DrawPreview)
                {
                    Gizmos.DrawLine(prev, PreviewPoint);
                    prev = PreviewPoint;
                }

                // With a single vertex and no preview, this draws a zero-length line from the
                // vertex to itself.
                if (IsVertListClosed())
                {
                    Gizmos.DrawLine(prev, VertList[0]);
                }
            }
        }

        public virtual Matrix4x4 GetLocalToWorldMatrix()
        {
            return transform.localToWorldMatrix;
        }

        public virtual Matrix4x4 GetWorldToLocalMatrix()
        {
            return transform.worldToLocalMatrix;
        }

        #endregion // Public Methods
    }
}
