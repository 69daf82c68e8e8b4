// Stand-in for the Unity engine: renderers, materials, lights, cameras and particles - stored state, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTextureScale = source.mainTextureScale; mainTextureOffset = source.mainTextureOffset; }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;
        // Like Unity: reading `material` first gives this renderer its own copy of the shared material.
        public Material material {
            get {
                if (!ownMaterial) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
    }

    public class LineRenderer : Renderer {
        public List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1, endWidth = 1;
        public void SetVertexCount(int count) {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position) {
            if (index >= positions.Count) SetVertexCount(index + 1);
            positions[index] = position;
        }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class TrailRenderer : Renderer { }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour {
        public float intensity = 1, range = 10;
        public Color color = Color.white;
        public LightShadows shadows;
    }

    public class Camera : Behaviour {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public float orthographicSize = 5, aspect = 4f / 3f;
        public int renderCount;
        /// <summary>
        /// Render only counts calls here and draws nothing, unlike Unity, which renders the
        /// camera's view.
        /// </summary>
        public void Render() { renderCount++; }
    }

    public class ParticleSystem : Component {
        public float emissionRate = 10;
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { Each(withChildren, p => p.playing = true); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => p.playing = false); }
        /// <summary>
        /// Clear does nothing here, unlike Unity, which removes the live particles; this stub keeps
        /// no particles.
        /// </summary>
        public void Clear() { }
        void Each(bool withChildren, Action<ParticleSystem> a) {
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p); else a(this);
        }
    }
}
