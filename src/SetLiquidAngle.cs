/*
 * Reads device sensors once a frame and publishes what the bottles need: a down direction in the
 * screen plane with its perpendicular, bump flags, and a glint value between 0.01 and 0.99 that
 * springs back toward 0.5 and is pushed by rotation about the y axis. Bump flags are cleared at
 * the start of each Update, so they hold only for the frame in which a bump was seen.
 */
using ZalviZo;
using UnityEngine;

public class SetLiquidAngle : Singleton<SetLiquidAngle>
{
    private Vector3 m_downDir;
    private Vector3 m_normDir;
    
    private Vector3 m_acceleration;

    [SerializeField]
    private float m_bumpThresholdValue;

    [SerializeField] private float m_glintDirectionNormalised = .5f;
    [SerializeField] private float m_glintDamping = 1f;
    [SerializeField] private float m_glintResponse = 10f;
    [SerializeField] private float m_glintVelocityMax = 4f;
    [SerializeField] private float m_glintThreshold = 1.2f;
    private float m_glintVelocity;

    private int m_frameCount;

    private bool m_wasVerticalBump;
    private bool m_wasHorizontalBump;

    private void Start()
    {
		m_downDir = Vector3.down;

        Input.gyro.enabled = true;
    }

    public int GetFrameCount()
    {
        return m_frameCount;
    }

    public void Update()
    {
		m_wasVerticalBump = false;
		m_wasHorizontalBump = false;
        
        m_frameCount += 1;
        // The counter wraps to 0 on reaching 128, so it stays in 0..127.
        if(m_frameCount % 128 == 0)
        {
            m_frameCount = 0;
        }
        
        m_acceleration = Input.acceleration;

        Vector3 gyroRotationRate = Input.gyro.rotationRateUnbiased;

        m_downDir = Input.gyro.gravity.normalized;

        if(m_downDir.magnitude == 0)
        {
            m_downDir = Vector3.down;
        }

        // A reading more than 0.8 along z falls back to straight down; otherwise z is dropped and
        // the rest renormalised, so (0, -0.6, -0.8) becomes (0, -1, 0).
        if (Mathf.Abs(m_downDir.z) > 0.8f)
        {
	        m_downDir = Vector3.down;
        }

	    m_downDir.z = 0;
		m_downDir.Normalize();

		// The pull back toward 0.5 is the gap, reduced by a fifth of the current velocity but
		// clamped so it never changes sign.
		float target = 0.5f - m_glintDirectionNormalised;
	    if (target > 0f)
	    {
			target = Mathf.Clamp(target - (m_glintVelocity * 0.2f), 0f, target);
	    }
	    else
	    {
			target = Mathf.Clamp(target - (m_glintVelocity * 0.2f), target, 0f);
	    }

	    
	    if (Mathf.Abs(gyroRotationRate.y) > m_glintThreshold)
	    {
		    // Rotation beyond the threshold adds velocity scaled down near the edges: the factor
		    // is 1 at 0.5 and about 0.52 at 0.99.
		    m_glintVelocity +=
			    (Mathf.Abs(gyroRotationRate.y) - m_glintThreshold) * Mathf.Sign(gyroRotationRate.y) * m_glintResponse *
			    Mathf.Clamp01(1.5f - Mathf.Abs((m_glintDirectionNormalised - 0.5f) * 2f));
	    }

		m_glintVelocity += target;

	    m_glintVelocity -= m_glintVelocity * m_glintDamping * Time.deltaTime;

	    m_glintVelocity = Mathf.Clamp(m_glintVelocity, -m_glintVelocityMax, m_glintVelocityMax);
        
        m_glintDirectionNormalised += m_glintVelocity * Time.deltaTime;

        m_glintDirectionNormalised = Mathf.Clamp(m_glintDirectionNormalised, 0.01f, 0.99f);

        // Perpendicular to down in the screen plane: down (0, -1, 0) gives (-1, 0, 0).
        m_normDir = Vector3.Cross(m_downDir, Vector3.forward).normalized;

        // Comparing squared values avoids a square root.
        if (m_acceleration.sqrMagnitude > m_bumpThresholdValue*m_bumpThresholdValue)
        {
	        // A bump counts as vertical when its push along gravity, with gravity itself taken out,
	        // is more than 0.5; otherwise it counts as horizontal.
	        if (Mathf.Abs(Vector3.Dot(m_acceleration - Input.gyro.gravity, m_downDir)) > 0.5f)
	        {
		        m_wasVerticalBump = true;
	        }
	        else
	        {
		        m_wasHorizontalBump = true;
	        }
        }
    }

	public bool WasVerticalBump()
	{
		return m_wasVerticalBump;
	}
    
	public bool WasHorizontalBump()
	{
		return m_wasHorizontalBump;
	}

	public Vector3 GetGravPos()
	{
		return m_downDir;
	}

	public Vector3 GetNorm()
	{
		return m_normDir;
	}

	public Vector3 GetAcceleration()
	{
		return m_acceleration;
	}

	public float GetGlintDirectionNormalized()
	{
		return m_glintDirectionNormalised;
	}
}
