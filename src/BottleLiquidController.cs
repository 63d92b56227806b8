/*
 * Animates the liquid in one bottle. Each LateUpdate claims stencil slots for its screen cell from
 * StencilValueHolder, runs a damped spring that lets the liquid lag behind the down direction from
 * SetLiquidAngle, and writes the result into the liquid's rotation and the vertex colours of its
 * own mesh copy. Bumps reported by SetLiquidAngle start two wobble channels or a sideways kick.
 * Without complex shader support the spring is skipped and the liquid snaps to gravity with the
 * simple material.
 */
using ZalviZo;
using UnityEngine;

public class BottleLiquidController : MonoBehaviour
{
	[SerializeField]
	private Transform m_liquidTransform;

	[SerializeField]
	private Renderer[] m_stencilRenderers;

	[SerializeField]
	private Shader m_simpleShader;

	[SerializeField]
	private Shader m_complexShader;

	/// <summary>
	/// One wobble channel: progress runs 0 to 1, or 1 to 0 when reversed, scaled by m_speed;
	/// amplitude rises while enabled and falls after it ends.
	/// </summary>
	private class ActiveAnim
	{
		public bool m_enabled; 
		public float m_progress; 
		public float m_amplitude;
		public bool m_reverse;
		public float m_speed;

		public void Clear()
        {
			m_enabled = false; 
			m_progress = 0f;
			m_amplitude = 0f;
			m_reverse = false; 
			m_speed = 0f;
		}
	}

	private float m_previousSwish;
	
	private int m_rendererIndex;

	private Vector3 m_downDir;
	private float m_gravKick;
	private Vector3 m_gravAcceleration;
	[SerializeField] private float m_amplitudeAttackRate = 8f;
	[SerializeField] private float m_amplitudeDecayRate = 8f;
	[SerializeField] private float m_maxAmplitudeScale = .5f;
	[SerializeField] private float m_animationRate = 1f;
	private ActiveAnim[] m_anims = new ActiveAnim[] {new ActiveAnim(), new ActiveAnim()};

    // Private AccelerationData
    [SerializeField] private float m_accelerationSpeed = 200f;
	[SerializeField] private float m_damping = 2f;
    [SerializeField] private float m_swishDamping = 4f;
    [SerializeField] private float m_swishAcceleration = 1f;

    private Vector3 m_gravPos;

    private Mesh m_meshInstance;
    private float m_liquidVertAlpha;


    private void Awake()
    {
	    m_cachedTransform = transform;
	    m_stencilHolder = Singleton<StencilValueHolder>.Instance;
	    m_setLiquidAngle = Singleton<SetLiquidAngle>.Instance;
	    // The copy keeps this bottle's vertex colours off the shared mesh; the colour array is
	    // sized to its vertex count.
	    m_meshInstance = Object.Instantiate(m_stencilRenderers[1].GetComponent<MeshFilter>().sharedMesh);
		m_colorArray = new Color[m_meshInstance.vertices.Length];
		m_meshInstance.colors = m_colorArray;
	    m_meshInstance.UploadMeshData(false);
		m_stencilRenderers[1].GetComponent<MeshFilter>().sharedMesh = m_meshInstance;

        if (m_complexShader == null || !m_complexShader.isSupported)
        {
			m_noShaderSupport = true;
        }
    }

    private void OnEnable()
    {
		m_anims[0].Clear();
		m_anims[1].Clear();
		m_previousSwish = 0f;
		m_gravKick = 0f;
	    // One update at once gives the bottle current materials, rotation and colours as soon as
	    // it is enabled.
	    LateUpdate();
	}

    public void SetLiquidAlphaVal(float laV)
    {
        m_liquidVertAlpha = laV;
    }

	private void OnDisable()
	{
		
	}

	// The cloned mesh belongs to this bottle alone, so it goes with it.
	private void OnDestroy()
	{
		Object.Destroy(m_meshInstance);
	}

	public void SetAngle(float ang)
    {
		// This lasts only until the next LateUpdate, which sets the rotation in both branches.
		m_liquidTransform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);

	}

    public void KickAnim(int anim, bool reverse)
    {
        // A running channel is left alone; reverse runs progress from 1 down to 0.
        if(!m_anims[anim].m_enabled)
        {
            m_anims[anim].m_enabled = true;
            m_anims[anim].m_progress = reverse?1:0;
            m_anims[anim].m_reverse = reverse;
	        m_anims[anim].m_speed = UnityEngine.Random.Range(0.9f, 1.1f);
        }
    }

	public void Left()
    {
        // Right sets +50; DoLiquidUpdate pushes the spring along the gravity normal by the kick
        // while decaying it.
        m_gravKick = -50;
    }

	public void Right()
    {
        m_gravKick = 50;
    }

	public void KickAny()
    {
        foreach(var a in m_anims)
        {
            if(!a.m_enabled)
            {
                a.m_enabled = true;
				a.m_progress = 0f;
                a.m_reverse = false;
                a.m_speed = UnityEngine.Random.Range(0.9f, 1.1f);
				return;
            }
		}
        // With both channels running, the first one still before its halfway point, counted in its
        // own direction, restarts; if none is, nothing changes.
        foreach(var a in m_anims)
        {
			if (a.m_progress < 0.5f && !a.m_reverse)
			{
				a.m_progress = 0f;
				break;
			}
			if (a.m_progress > 0.5f && a.m_reverse)
			{
				a.m_progress = 1f;
				break;
			}
		}
    }

    private void DoLiquidUpdate(bool fullSimulation, float timeMult)
    {
	    float td = timeMult * Time.deltaTime;
	    Vector3 gp = m_setLiquidAngle.GetGravPos();
        
        if (fullSimulation)
        {
            Vector3 norm = m_setLiquidAngle.GetNorm();
            
            if (m_setLiquidAngle.WasVerticalBump())
            {
				KickAny();
            }
            else if (m_setLiquidAngle.WasHorizontalBump())
            {
	            if (UnityEngine.Random.Range(0, 2) == 0)
	            {
					Left();
	            }
	            else
	            {
					Right();
				}
            }

            // At 60 frames per second this removes a sixth of the kick each frame, leaving under
            // one percent after half a second.
            m_gravKick -= m_gravKick * Time.deltaTime * 10f * timeMult;

            m_gravAcceleration += m_gravKick * norm * td;

            m_downDir = gp;
            
            if (m_downDir.sqrMagnitude > 0.0f) 
        	{//ignore the hop-off
			    // m_gravAcceleration acts as a velocity pulled toward the real down direction in
			    // proportion to the gap, then damped, and it moves m_gravPos; while m_gravPos is
			    // still zero its normalized form is zero, so the pull is the whole down vector.
			    Vector3 diff = m_downDir - m_gravPos.normalized;
			    m_gravAcceleration += diff * td * m_accelerationSpeed;
		    }

			m_gravAcceleration -= m_gravAcceleration * td * m_damping;
			m_gravPos += m_gravAcceleration * td;
			
			
		    m_gravPos.Normalize();
		    
		    // The sideways gap between simulated and real down is eased into m_previousSwish,
		    // which damping then draws back to zero.
		    float swish = Vector3.Dot(m_gravPos - m_downDir, norm);
		    
		    
		    m_previousSwish += (swish - m_previousSwish) * td * m_swishAcceleration;
		    
		    m_previousSwish -= m_previousSwish * td * m_swishDamping;
		    
	        m_liquidTransform.rotation = Quaternion.LookRotation(Vector3.forward, -m_gravPos);
		}
		else
		{
			m_gravPos = gp;
			m_liquidTransform.rotation = Quaternion.LookRotation(Vector3.forward, -m_gravPos);
		}
	}

    private int GetGridX()
    {
	    // For example x of 0 gives 100 + ceil(0.5) = 101, and x of 50 gives 100 + ceil(96/92) =
	    // 102.
	    return 100 + Mathf.CeilToInt((m_cachedTransform.position.x + 46f) / 92f);
    }
    
    private int GetGridY()
    {
	    return 100 + Mathf.CeilToInt(m_cachedTransform.position.y / 92f);
    }

    private int GetRefIndex()
    {
	    return m_stencilHolder.GetRefIndex(GetGridX(), GetGridY());
    }


    public void LateUpdate()
    {
	    bool fullSimulation = !m_noShaderSupport;

	    // Claimed anew each frame because StencilValueHolder clears its claims in Update, which
	    // Unity runs before LateUpdate.
	    int refIndex = GetRefIndex();

		m_stencilRenderers[0].sharedMaterial = m_stencilHolder.GetStencilMaterial(refIndex);
	    m_stencilRenderers[2].sharedMaterial = m_stencilHolder.GetBubbleMaterial(refIndex);
        
	    DoLiquidUpdate(fullSimulation, 1f);

        Color vertexChannels = new Color(0f, 0f, 0f, m_liquidVertAlpha);
	    
        if(fullSimulation)
        {
	        int ri = 1;
	        foreach (var a in m_anims)
	        {
	            if(a.m_enabled)
	            {
	                // At the default attack rate of 8 the amplitude reaches 1 in an eighth of a
	                // second.
	                a.m_amplitude += Time.deltaTime * m_amplitudeAttackRate;
	                if (a.m_amplitude > 1f)
	                {
						a.m_amplitude = 1f;
	                }
	                
	                if(!a.m_reverse)
	                {
	                    a.m_progress += Time.deltaTime * m_animationRate * a.m_speed;
	                    if (a.m_progress > 1f)
	                    {
							a.m_progress = 1f;
	                        a.m_enabled = false;
	                    }
	                }
	                else
	                {
	                    a.m_progress -= Time.deltaTime * m_animationRate * a.m_speed;
	                    if (a.m_progress < 0f)
	                    {
							a.m_progress= 0f;
	                        a.m_enabled = false;
	                    }
	                }
	            }
	            else
	            {
					a.m_amplitude -= Time.deltaTime * m_amplitudeDecayRate;
					if (a.m_amplitude < 0f)
					{
						a.m_amplitude = 0f;
					}
	            }
	            
	            // The first channel's progress goes to red and the second's to green; blue then
	            // gets the swish as s/2 + 0.5 clamped to 0..1, so 0 gives 0.5 and 0.4 gives 0.7.
	            if(ri == 1)
	            {
		            vertexChannels.r = a.m_progress;
	            }
	            else if (ri == 2)
	            {
		            vertexChannels.g = a.m_progress;
	            }

				ri += 1;
	        }
	        //swish
	        vertexChannels.b = Mathf.Clamp((m_previousSwish / 2f) + 0.5f, 0f, 1f);
			m_stencilRenderers[1].sharedMaterial = m_stencilHolder.GetLiquidMaterialComplex(refIndex);
			// These go on the shared clone for this slot, so each bottle using the slot sets the
			// same value on it.
			m_stencilRenderers[1].sharedMaterial.SetFloat("_AmplitudeMax1", m_maxAmplitudeScale);
			m_stencilRenderers[1].sharedMaterial.SetFloat("_AmplitudeMax2", m_maxAmplitudeScale);
        }
        else
        {
			m_stencilRenderers[1].sharedMaterial = m_stencilHolder.GetLiquidMaterial(refIndex);
        }

		for (int i = 0; i < m_colorArray.Length; ++i)
		{
			m_colorArray[i] = vertexChannels;
		}

		//apply the modified mesh
		m_meshInstance.colors = m_colorArray; 
	    m_stencilRenderers[1].GetComponent<MeshFilter>().sharedMesh = m_meshInstance;
    }

	private Color[] m_colorArray;
	private StencilValueHolder m_stencilHolder;
	private SetLiquidAngle m_setLiquidAngle;
	private bool m_noShaderSupport;
	private Transform m_cachedTransform;
}
