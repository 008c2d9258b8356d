/*
 * Gathers the textures, materials and particle systems under this object and releases them when
 * the object is destroyed. Reset fills the serialized lists by scanning child renderers and
 * particle systems, and ISDestroy records whether anything was gathered. Start repeats that check,
 * so OnDestroy calls OnClear only when at least one list has entries. OnClear can unload each
 * asset through Resources and, with m_forceRelease, also unload unused assets afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureReleaseComponent : MonoBehaviour
{
    [SerializeField]
    private List<Material> m_MaterialList;
    [SerializeField]
    private List<Texture> m_TextureList;
    [SerializeField]
    private ParticleSystem[] m_MaterialParticleList;
    /// <summary>
    /// Set by ISDestroy and checked in OnDestroy to decide whether OnClear runs.
    /// </summary>
    bool m_IsDestory = false;
    public bool m_forceRelease = false;
    /// <summary>
    /// When false, OnClear only drops its references and clears the particles, without unloading
    /// the textures and materials.
    /// </summary>
    public bool m_isUnloadAssets = true;
    private void Start()
    {
        ISDestroy();
    }

    public void SetStatus(bool _flag)
    {
        if (m_MaterialParticleList != null)
        {
            for (int i = 0; i < m_MaterialParticleList.Length; i++)
            {
                m_MaterialParticleList[i].gameObject.SetActive(_flag);
            }
        }
    }

    public void Reset()
    {
        // Unity calls Reset when the component is added or reset in the editor, so the lists are
        // rebuilt there and saved with the object; particle systems on inactive children are not
        // picked up here, unlike the renderer scan, which passes true.
        m_MaterialParticleList = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        OnTextureList();
        ISDestroy();
    }

    void OnTextureList()
    {
        m_MaterialList = new List<Material>();
        m_TextureList = new List<Texture>();

        Renderer[] meshRendererList = GetComponentsInChildren<Renderer>(true);
        for (int meshCounter = 0; meshCounter < meshRendererList.Length; meshCounter++)
        {
            Material[] materialList = meshRendererList[meshCounter].sharedMaterials;
            if (materialList != null)
            {
                for (int materialCounter = 0; materialCounter < materialList.Length; materialCounter++)
                {
                    // Materials with no main texture are skipped. A texture shared by several
                    // materials is stored once, but a material shared by several renderers is
                    // added each time.
                    if (materialList[materialCounter] != null && materialList[materialCounter].mainTexture != null)
                    {
                        if (!m_TextureList.Contains(materialList[materialCounter].mainTexture))
                        {
                            m_TextureList.Add(materialList[materialCounter].mainTexture);
                        }
                        m_MaterialList.Add(materialList[materialCounter]);
                    }
                }
            }
        }
    }

    void ISDestroy()
    {
        if(m_TextureList.Count>0 || m_MaterialList.Count > 0 || m_MaterialParticleList.Length>0)
        {
            m_IsDestory = true;
        }
        else
        {
            m_IsDestory = false;
        }
    }

    public void OnClear()
    {
        if (m_TextureList != null)
        {
            for (int textureCounter = 0; textureCounter < m_TextureList.Count; textureCounter++)
            {
                if (m_TextureList[textureCounter] != null)
                {
                    if (m_isUnloadAssets)
                    {
                        Resources.UnloadAsset(m_TextureList[textureCounter]);
                    }
                    m_TextureList[textureCounter] = null;
                }
            }
            m_TextureList.Clear();
            m_TextureList = null;
        }

        if (m_MaterialList != null)
        {
            for (int materialCounter = 0; materialCounter < m_MaterialList.Count; materialCounter++)
            {
                if (m_MaterialList[materialCounter] != null)
                {
                    if (m_isUnloadAssets)
                    {
                        Resources.UnloadAsset(m_MaterialList[materialCounter]);
                    }
                    m_MaterialList[materialCounter] = null;
                }
            }
            m_MaterialList.Clear();
            m_MaterialList = null;
        }

        if (m_MaterialParticleList != null)
        {
            for (int i = 0; i < m_MaterialParticleList.Length; i++)
            {
                if (m_MaterialParticleList[i] != null)
                {
                    m_MaterialParticleList[i].Clear();
                    // Destroys the ParticleSystem component, not its GameObject, after clearing
                    // its live particles.
                    Destroy(m_MaterialParticleList[i]);
                    m_MaterialParticleList[i] = null;
                }
            }
        }
        if (m_forceRelease)
        {
          // Runs after the references above are nulled, so this component no longer keeps those
          // assets referenced.
          Resources.UnloadUnusedAssets();
        }
    }

    void OnDestroy()
    {
        if (m_IsDestory)
        {
            OnClear();
        }
    }
}
