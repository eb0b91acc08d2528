/*
 * Draws the transform hierarchy below this object as lines from each transform to each of its
 * children, in both the debug view and as gizmos. DrawToChildren walks the tree depth-first and
 * raises the depth by one per level. The line color comes from colors at depth modulo its length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System;
[Serializable]
public class DebugSkeleton : MonoBehaviour
{
    public virtual void DrawToChildren(Transform trns, int i)
    {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(trns);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
            {
                current = RuntimeServices.Coerce(current, typeof(Transform));
            }
            Transform transform = (Transform)current;
            Debug.DrawLine(trns.position, transform.position, colors[(i % Extensions.get_length(colors))]);
            UnityRuntimeServices.Update(enumerator, transform);
            Gizmos.color = colors[(i % Extensions.get_length(colors))];
            Gizmos.DrawLine(trns.position, transform.position);
            UnityRuntimeServices.Update(enumerator, transform);
            DrawToChildren(transform, (i + 1));
            UnityRuntimeServices.Update(enumerator, transform);
        }
    }

    public virtual void OnDrawGizmos()
    {
        DrawToChildren(transform, 0);
    }

    public DebugSkeleton()
    {
        // The default has one red entry, so every depth is red unless the array is changed in the
        // inspector.
        colors = new Color[] { Color.red };
    }

    public Color[] colors;
    public virtual void Main()
    {
    }
}
