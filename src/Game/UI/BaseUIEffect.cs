/*
 * Runs a UI particle and animation effect as one unit. Init caches every ParticleSystem and
 * Animation under the object, inactive ones included, and can force their renderers onto a shared
 * sorting order and render queue. Play activates the object and starts them all, Pause freezes
 * them, and Stop clears them and deactivates the object. While checkDisable is on, each Update
 * decides whether the effect has finished, either by a fixed lifetime or because nothing is still
 * playing, and then stops it.
 */
using Game.UI.Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.UI
{
    public class BaseUIEffect : MonoBehaviour
    {
        [System.Serializable]
        public class RenderInfo
        {
            public int sortingOrder = 0;
            /// <summary>
            /// Init copies these into every renderer and material only when useRenderInfo is on.
            /// </summary>
            public int renderQueue = 10001;
        }

        public RenderInfo renderInfo = new RenderInfo();
        public bool checkDisable = true;
        public bool useRenderInfo = false;

        protected bool m_IsBillboard = false;

        /// <summary>
        /// A value above zero makes the end check a timer. At or below zero, the effect ends once
        /// no cached particle system is alive and no animation is playing.
        /// </summary>
        protected float m_LifeTimeMax = -1f;
        protected float m_LifeTimer = 0f;

        protected ParticleSystem[] m_ParticleSystems = null;
        protected Animation[] m_Animations = null;
        private bool m_IsInit = false;
        private bool m_IsPlaying = false;
        public bool IsPlaying => m_IsPlaying;

        protected virtual void Awake()
        {
            Init();
        }

        /// <summary>
        /// Stop clears m_IsPlaying before it deactivates the object, so the OnDisable that
        /// deactivation triggers does not call Stop a second time.
        /// </summary>
        protected virtual void OnDisable()
        {
            // 做一次清理
            if (m_IsPlaying)
            {
                Stop(); 
            }
        }

        /// <summary>
        /// Runs only once and returns at once on later calls, so settings such as useRenderInfo
        /// must be in place before Awake.
        /// </summary>
        public virtual void Init()
        {
            if (m_IsInit)
            {
                return;
            }

            m_IsInit = true;
            UITools.SetLayer(transform, "UI");

            m_ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
            m_Animations = GetComponentsInChildren<Animation>(true);

            // Sorting order is set per renderer and render queue per material, for mesh renderers
            // here and for particle renderers below.
            if (useRenderInfo)
            {
                var renders = GetComponentsInChildren<MeshRenderer>(true);
                if (renders != null)
                {
                    for (int i = 0; i < renders.Length; i++)
                    {
                        renders[i].sortingOrder = renderInfo.sortingOrder;
                        var mats = renders[i].materials;
                        if (mats != null)
                        {
                            for (int j = 0; j < mats.Length; j++)
                            {
                                mats[j].renderQueue = renderInfo.renderQueue;
                            }
                        }
                    }
                }
            }

            if (m_ParticleSystems != null && useRenderInfo)
            {
                for (int i = 0; i < m_ParticleSystems.Length; i++)
                {
                    var render = m_ParticleSystems[i].GetComponent<ParticleSystemRenderer>();
                    if (render != null)
                    {
                        render.sortingOrder = renderInfo.sortingOrder;
                        var mats = render.materials;
                        if (mats != null)
                        {
                            for (int j = 0; j < mats.Length; j++)
                            {
                                mats[j].renderQueue = renderInfo.renderQueue;
                            }
                        }
                    }
                }
            }
        }

        protected virtual void Update()
        {
            if (checkDisable)
            {
                CheckDisable(Time.deltaTime);
            }
        }

        protected virtual void LateUpdate()
        {
        }

        /// <summary>
        /// Example with a lifetime of 2 and 0.5 s frames: the timer reads 0.5, 1 and 1.5, then
        /// reaches 2 on the fourth playing frame, which stops the effect and resets the timer. The
        /// timer only advances while playing. With no lifetime set and nothing cached at all,
        /// needClose stays true and the effect stops on its first Update.
        /// </summary>
        protected virtual void CheckDisable(float deltaTime)
        {
            bool needClose = true;

            if (m_LifeTimeMax > 0f)
            {
                if (m_IsPlaying)
                {
                    m_LifeTimer += deltaTime;
                }
                if (m_LifeTimer >= m_LifeTimeMax)
                {
                    needClose = true;
                    m_LifeTimer = 0f;
                }
                else
                {
                    needClose = false;
                }
            }
            else
            {
                if (m_ParticleSystems != null)
                {
                    for (int i = 0; i < m_ParticleSystems.Length; i++)
                    {
                        // IsAlive(true) also counts child systems, so one live system keeps the
                        // effect open.
                        if (m_ParticleSystems[i].IsAlive(true))
                        {
                            needClose = false;
                            break;
                        }
                    }
                }

                if (needClose && m_Animations != null)
                {
                    for (int i = 0; i < m_Animations.Length; i++)
                    {
                        if (m_Animations[i].isPlaying)
                        {
                            needClose = false;
                            break;
                        }
                    }
                }
            }

            if (needClose)
            {
                Stop();
            }
        }
        
        /// <summary>
        /// Activating first runs Awake, and so Init, on an object that has never been active, which
        /// fills the cached arrays before the loops read them.
        /// </summary>
        public void Play()
        {
            gameObject.SetActive(true);

            m_LifeTimer = 0f;
            m_IsPlaying = true;
            if (m_ParticleSystems != null)
            {
                for (int i = 0; i < m_ParticleSystems.Length; i++)
                {
                    m_ParticleSystems[i].Play(true);
                }
            }

            if (m_Animations != null)
            {
                for (int i = 0; i < m_Animations.Length; i++)
                {
                    var clip = m_Animations[i].clip;
                    if (clip != null)
                    {
                        // Resets the clip speed to 1 because Pause leaves it at 0.
                        m_Animations[i][clip.name].speed = 1f;
                        m_Animations[i].Play();
                    }
                }
            }
        }
        
        /// <summary>
        /// Clearing removes particles already emitted, so the next Play starts fresh. Deactivating
        /// ends the Update checks until Play is called again.
        /// </summary>
        public void Stop()
        {
            m_IsPlaying = false;
            if (m_ParticleSystems != null)
            {
                for (int i = 0; i < m_ParticleSystems.Length; i++)
                {
                    m_ParticleSystems[i].Stop(true);
                    m_ParticleSystems[i].Clear(true);
                }
            }

            if (m_Animations != null)
            {
                for (int i = 0; i < m_Animations.Length; i++)
                {
                    m_Animations[i].Stop();
                }
            }

            gameObject.SetActive(false);

            m_LifeTimer = 0f;
        }

        /// <summary>
        /// Freezes animations by zeroing their clip speed instead of stopping them, and the object
        /// stays active. Clearing m_IsPlaying halts the lifetime timer.
        /// </summary>
        public void Pause()
        {
            m_IsPlaying = false;
            if (m_ParticleSystems != null)
            {
                for (int i = 0; i < m_ParticleSystems.Length; i++)
                {
                    m_ParticleSystems[i].Pause(true);
                }
            }

            if (m_Animations != null)
            {
                for (int i = 0; i < m_Animations.Length; i++)
                {
                    var clip = m_Animations[i].clip;
                    if (clip != null)
                    {
                        m_Animations[i][clip.name].speed = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// Zero or a negative value returns the effect to the alive-check mode.
        /// </summary>
        public void SetLifeTimeMax(float time)
        {
            m_LifeTimeMax = time;
        }
    }
}
