/*
 * Hands out per-frame stencil slots and matching material clones. Awake makes sixteen clones of
 * each of four source materials with stencil references 1 to 16; GetRefIndex gives a bottle a slot
 * from 0 to 7 by grid cell parity and by whether the cell was already claimed this frame, and that
 * slot indexes the clone lists. Update clears the claims every frame.
 */
using System.Collections.Generic;
using ZalviZo;
using UnityEngine;

public class StencilValueHolder : Singleton<StencilValueHolder>
{
	[SerializeField]
	private Material m_sourceMaterialStencil;

	[SerializeField]
	private Material m_sourceMaterialLiquid;

	[SerializeField]
	private Material m_sourceMaterialLiquidComplex;

	[SerializeField]
	private Material m_bubbleMaterial;

    List<Material> m_clonedMaterialsStencil = new List<Material>();
    List<Material> m_clonedMaterialsLiquid = new List<Material>();
    List<Material> m_clonedMaterialsLiquidComplex = new List<Material>();
    
    
    List<Material> m_clonedBubblesMaterials = new List<Material>();

	/// <summary>
	/// Claims per cell, taken modulo 8 in each axis and reset every Update.
	/// </summary>
	bool[,] m_usedGrids = new bool[8,8];

    private void Awake()
    {
        for (int a = 1; a < 17; ++a)
        {
            Material m = Instantiate(m_sourceMaterialLiquid);
            m.SetInt("_Ref",a);
            m.name = "LiquidSimple" + a.ToString();
            m_clonedMaterialsLiquid.Add(m);

            m = Instantiate(m_sourceMaterialStencil);
            m.SetInt("_Ref",a);
            m.name = "Stencil" + a.ToString();
            m_clonedMaterialsStencil.Add(m);

            m = Instantiate(m_sourceMaterialLiquidComplex);
            m.SetInt("_Ref",a);
            m.name = "LiquidComplex" + a.ToString();
            m_clonedMaterialsLiquidComplex.Add(m);
            
            m = Instantiate(m_bubbleMaterial);
            m.SetInt("_Ref",a);
            m.name = "Bubbles" + a.ToString();
            m_clonedBubblesMaterials.Add(m);
        }
    }

    public int GetRefIndex(int gridX, int gridY)
    {
	    

        // Abs keeps negative cells in range: -3 % 8 is -3, giving 3.
        int xi = Mathf.Abs(gridX % 8);
        int yi = Mathf.Abs(gridY % 8);

	    // X parity is bit 0 and y parity bit 1, so gridX 101 and gridY 100 give xi 5, yi 4 and
	    // slot 1; a second claim of that cell in the same frame gets 5, as does any later one.
	    int refIndex = (xi + 128) % 2 + ((yi + 128) % 2 * 2);
	    
        if (m_usedGrids[xi, yi])
        {
	        refIndex += 4;
        }

        m_usedGrids[xi, yi] = true;

        return refIndex;

    }

    private void Update()
    {
        for(int x = 0; x < 8; ++x)
        {
            for (int y = 0; y < 8; ++y)
            {
                m_usedGrids[x, y] = false;
            }
        }
    }
    
	public Material GetStencilMaterial(int refIndex)
    {
        // Slot n returns the clone with reference n + 1, since the references start at 1.
        return m_clonedMaterialsStencil[refIndex];
    }

	public Material GetLiquidMaterial(int refIndex)
    {
        return m_clonedMaterialsLiquid[refIndex];
    }

	public Material GetLiquidMaterialComplex(int refIndex)
	{
		return m_clonedMaterialsLiquidComplex[refIndex];
	}

	public Material GetBubbleMaterial(int refIndex)
    {
        return m_clonedBubblesMaterials[refIndex];		
    }
}
