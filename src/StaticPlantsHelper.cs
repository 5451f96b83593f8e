/*
 * Editor helper that, when a flag is ticked in the Inspector on the selected object, runs a
 * one-shot batch edit on its direct children: a random Y rotation, a random uniform scale, a
 * logged count, or re-parenting of nested Bush01 objects.
 */
using UnityEngine;

public class StaticPlantsHelper : MonoBehaviour {
	
	public bool m_bRandomRotateY;
	public bool m_bRandomScaleY;
	public float m_fRandomScaleYMin = 0.9f;
	public float m_fRandomScaleYMax = 1.1f;
	public bool m_bLogCount;
	public bool m_bRunCustomFunction;
	
	void OnDrawGizmosSelected()
	{
		if ( m_bRandomRotateY )
		{
			// Each flag is cleared before it acts, so one tick runs once, and only while the
			// object is selected.
			m_bRandomRotateY = false;
			
			for ( int i = 0; i < transform.childCount; i ++ )
			{
				transform.GetChild ( i ).Rotate (Vector3.up, Random.Range(0, 360));
			}
		}
		
		if ( m_bRandomScaleY )
		{
			m_bRandomScaleY = false;
			
			for ( int i = 0; i < transform.childCount; i ++ )
			{
				// All three axes get one random factor, replacing the current scale rather than
				// multiplying it.
				transform.GetChild ( i ).localScale = Vector3.one * Random.Range(m_fRandomScaleYMin, m_fRandomScaleYMax);
			}
		}
		
		if ( m_bLogCount )
		{
			m_bLogCount = false;
			
			Debug.Log ( "Static plants count: " + transform.childCount );
		}
		
		if ( m_bRunCustomFunction )
		{
			m_bRunCustomFunction = false;
			
			CustomFunction ();
		}
	}
	
	private void CustomFunction ()
	{
		// Remove doubled bushes.
		for ( int i = 0; i < transform.childCount; i ++ )
		{
			Transform bush = transform.GetChild ( i );
			
			if ( bush.name != "Bush01" ) continue;
		
			Transform childBush = bush.Find ( "Bush01" );
			
			if ( childBush == null ) continue;
			
			// The moved child is appended last, and childCount is re-read each pass, so the loop
			// visits it later.
			childBush.parent = transform;
			
			bush.name = "!ToDelete";
		}
	}
}
