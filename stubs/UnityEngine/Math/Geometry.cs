// Stand-in for the Unity engine's API: Rect, Bounds, Ray, Plane and LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        [SerializeField] private float _X;
        [SerializeField] private float _Y;
        [SerializeField] private float _Width;
        [SerializeField] private float _Height;

        public Rect(float x, float y, float width, float height)
        {
            _X = x;
            _Y = y;
            _Width = width;
            _Height = height;
        }

        public float width { get => _Width; set => _Width = value; }
        public float height { get => _Height; set => _Height = value; }

        public Vector2 position
        {
            get => new Vector2(_X, _Y);
            set
            {
                _X = value.x;
                _Y = value.y;
            }
        }

        public Vector2 size
        {
            get => new Vector2(_Width, _Height);
            set
            {
                _Width = value.x;
                _Height = value.y;
            }
        }

        public bool Equals(Rect other) => _X.Equals(other._X) && _Y.Equals(other._Y) && _Width.Equals(other._Width) && _Height.Equals(other._Height);
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => _X.GetHashCode() ^ (_Width.GetHashCode() << 2) ^ (_Y.GetHashCode() >> 2) ^ (_Height.GetHashCode() >> 1);

        public override string ToString()
        {
            return "(x:" + _X.ToString("F2", CultureInfo.InvariantCulture) + ", y:" + _Y.ToString("F2", CultureInfo.InvariantCulture)
                   + ", width:" + _Width.ToString("F2", CultureInfo.InvariantCulture) + ", height:" + _Height.ToString("F2", CultureInfo.InvariantCulture) + ")";
        }
    }

    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        [SerializeField] private Vector3 _Center;
        [SerializeField] private Vector3 _Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            _Center = center;
            _Extents = size * 0.5f;
        }

        public Vector3 center { get => _Center; set => _Center = value; }
        public Vector3 size { get => _Extents * 2f; set => _Extents = value * 0.5f; }

        public Vector3 min
        {
            get => _Center - _Extents;
            set => SetMinMax(value, max);
        }

        public Vector3 max
        {
            get => _Center + _Extents;
            set => SetMinMax(min, value);
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            _Extents = (max - min) * 0.5f;
            _Center = min + _Extents;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

        public static bool operator ==(Bounds a, Bounds b) => a._Center == b._Center && a._Extents == b._Extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);

        public bool Equals(Bounds other) => _Center.Equals(other._Center) && _Extents.Equals(other._Extents);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => _Center.GetHashCode() ^ (_Extents.GetHashCode() << 2);

        public override string ToString() => "Center: " + _Center + ", Extents: " + _Extents;
    }

    public struct Ray
    {
        private Vector3 _Origin;
        private Vector3 _Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _Origin = origin;
            _Direction = direction.normalized;
        }

        public Vector3 origin { get => _Origin; set => _Origin = value; }
        public Vector3 direction { get => _Direction; set => _Direction = value.normalized; }

        public Vector3 GetPoint(float distance) => _Origin + _Direction * distance;

        public override string ToString() => "Origin: " + _Origin + ", Dir: " + _Direction;
    }

    public struct Plane
    {
        private Vector3 _Normal;
        private float _Distance;

        public Plane(Vector3 inNormal, float d)
        {
            _Normal = inNormal.normalized;
            _Distance = d;
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, _Normal);
            float ndot = -Vector3.Dot(ray.origin, _Normal) - _Distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        // Layer names of the project's settings: the engine's built-in ones; other names get the next free user layer when first asked for.
        private static readonly List<string> _LayerNames = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        [SerializeField] private int _Mask;

        public static implicit operator int(LayerMask mask) => mask._Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { _Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            int index = _LayerNames.IndexOf(layerName);
            if (index >= 0)
                return index;
            if (_LayerNames.Count >= 32)
                return -1;
            // Unity never creates a layer here: a name missing from the project's layer settings
            // gives -1. This stub appends it to the shared list instead, so the first new name
            // gets 8, the next 9, and so on up to 31. Those names stay for the rest of the
            // process, so later results depend on call order.
            _LayerNames.Add(layerName);
            return _LayerNames.Count - 1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                // Through NameToLayer, an unknown name here also claims a new layer in this stub
                // and sets its bit, where Unity would skip it.
                int layer = NameToLayer(name);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
