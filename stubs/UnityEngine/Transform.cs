// Stand-in for Unity's Transform: the hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = newParent;
            if (newParent != null)
            {
                newParent.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 parentScale = newParent != null ? newParent.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        // Unity 4's name for childCount.
        public int GetChildCount()
        {
            return m_children.Count;
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_children).GetEnumerator();
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(m_localRotation) * (local - m_localPosition);
            return new Vector3(Div(unrotated.x, m_localScale.x), Div(unrotated.y, m_localScale.y), Div(unrotated.z, m_localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
            rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
        }

        // A turn about an axis in local space.
        public void Rotate(Vector3 axis, float angle)
        {
            m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Affine(TransformPoint); }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return Affine(InverseTransformPoint); }
        }

        // The matrix of an affine map, from where it takes the origin and the three axes.
        private static Matrix4x4 Affine(System.Func<Vector3, Vector3> map)
        {
            Vector3 o = map(Vector3.zero);
            Vector3 x = map(Vector3.right) - o;
            Vector3 y = map(Vector3.up) - o;
            Vector3 z = map(Vector3.forward) - o;
            Matrix4x4 m = Matrix4x4.identity;
            m.m00 = x.x; m.m10 = x.y; m.m20 = x.z;
            m.m01 = y.x; m.m11 = y.y; m.m21 = y.z;
            m.m02 = z.x; m.m12 = z.y; m.m22 = z.z;
            m.m03 = o.x; m.m13 = o.y; m.m23 = o.z;
            return m;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public void DetachChildren()
        {
            foreach (Transform child in new List<Transform>(m_children))
            {
                child.parent = null;
            }
        }
    }
}
