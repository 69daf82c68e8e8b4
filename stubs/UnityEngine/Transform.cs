// Stand-in for the Unity engine: Transform hierarchy (local pose, world pose through the parents) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        [NonSerialized] internal Transform parent_;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        Vector3 TransformPoint(Vector3 v) {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, v);
            return parent_ is null ? p : parent_.TransformPoint(p);
        }
        Vector3 InverseTransformPoint(Vector3 w) {
            Vector3 v = Quaternion.Inverse(localRotation) * ((parent_ is null ? w : parent_.InverseTransformPoint(w)) - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 position {
            get => parent_ is null ? localPosition : parent_.TransformPoint(localPosition);
            set => localPosition = parent_ is null ? value : parent_.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parent_ is null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ is null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }
        public Vector3 lossyScale => parent_ is null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parent_; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 pos = position, s = lossyScale; Quaternion rot = rotation;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos; rotation = rot;
            Vector3 ps = p is null ? new Vector3(1, 1, 1) : p.lossyScale;
            localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
        }

        public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform {
        public enum Axis { Horizontal, Vertical }
        public Vector2 size = new Vector2(100, 100);
        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float s) {
            if (axis == Axis.Horizontal) size.x = s; else size.y = s;
        }
    }
}
