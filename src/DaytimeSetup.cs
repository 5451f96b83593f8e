/*
 * Swaps materials under the listed objects between a day set and a night set, including inactive
 * children. It pairs m_DayMaterials[i] with m_NightMaterials[i] by index, so both arrays need the
 * same order and length. m_bDay starts true, so calling OnDaySelected first does nothing, and a
 * repeated call for the current mode returns early.
 */
using UnityEngine;

public class DaytimeSetup : MonoBehaviour
{
	public GameObject[]	m_Objects;
	public Material[]	m_DayMaterials;
	public Material[]	m_NightMaterials;

	private bool 		m_bDay = true;
	
	public void OnDaySelected()
	{
		if (m_bDay)
			return;

		m_bDay = true;
		
		for (int i = 0; i < m_Objects.Length; i++)
		{
			Renderer[] rs = m_Objects[i].GetComponentsInChildren<Renderer>(true);
			for (int j = 0; j < rs.Length; j++)
			{
				Material[] ms = rs[j].materials;
				for (int k = 0; k < ms.Length; k++)
					for (int l = 0; l < m_NightMaterials.Length; l++)
						if (ms[k].name.Contains(m_NightMaterials[l].name))
							ms[k] = m_DayMaterials[l];

				rs[j].materials = ms;
			}
		}
	}

	public void OnNightSelected()
	{
		if (!m_bDay)
			return;

		m_bDay = false;
		
		for (int i = 0; i < m_Objects.Length; i++)
		{
			Renderer[] rs = m_Objects[i].GetComponentsInChildren<Renderer>(true);
			for (int j = 0; j < rs.Length; j++)
			{
				Material[] ms = rs[j].materials;
				for (int k = 0; k < ms.Length; k++)
					for (int l = 0; l < m_DayMaterials.Length; l++)
						if (ms[k].name.Contains(m_DayMaterials[l].name))
							ms[k] = m_NightMaterials[l];

				rs[j].materials = ms;
			}
		}
	}
}
