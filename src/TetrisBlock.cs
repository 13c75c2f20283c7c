/*
 * Drives one block through TetrisBlockState. A Down block whose Ennemy just died waits until
 * TetrisArray allows its index to fall, then slides down at m_FallSpeed to the target height
 * TetrisArray gives and lands as Down again. Disapear starts a blink coroutine that ends in
 * Destroyed with the collider off.
 */
using UnityEngine;
using System.Collections;
public enum TetrisBlockState
{
	Down,
	Falling,
	WaitForFalling,
	Destroyed,
	Disapearing,
	DisapearingBOSSEND
};
public class TetrisBlock : MonoBehaviour {
	[SerializeField]
	private TetrisBlockState	m_State = TetrisBlockState.Down;

	[SerializeField]
	private int				m_Index;
	public float				m_FallSpeed = 2.0f;

	private bool				m_Falling = false;
	private bool				m_Destroyed = false;

	private Color m_Color = new Color(1.0f,1.0f,1.0f,1.0f);
	public bool m_AutoSetColor = true;
	public Color[] m_Colors;

	private Vector2	m_PreviousTarget;

	public bool m_Indestructible;


	void Start()
	{
		if ( m_AutoSetColor )
		{
			// Integer Random.Range excludes the upper bound, so every m_Colors entry can be
			// picked.
			m_Color = m_Colors[ UnityEngine.Random.Range(0,m_Colors.Length) ];
			GetComponent<SpriteRenderer>().color = m_Color;
			GetComponent<Ennemy>().SetBlinkWithColor( m_Color );
		}
	}
	
	void Update()
	{
		if ( m_State == TetrisBlockState.Disapearing )
		{
			// Keeps a disappearing block from sinking below the last target it was heading for.
			if ( transform.position.y <= m_PreviousTarget.y ) 
			{
				Vector2 t = transform.position;
				t.y = m_PreviousTarget.y;
				transform.position = t;
			}
		}

		if ( m_State == TetrisBlockState.Down )
		{
			if ( GetComponent<Ennemy>().GetJustDied() )
			{
				GetComponent<Ennemy>().m_ChangeSpriteOnHit = false; // STOP BLINK
				GetComponent<Ennemy>().m_BlinkHitWithColor = false;
				m_State = TetrisBlockState.WaitForFalling;
			}
		}
		if ( m_State == TetrisBlockState.WaitForFalling )
		{
			if ( TetrisArray.INSTANCE.CanFall( m_Index ) )
				m_State = TetrisBlockState.Falling;
		}
		// Down blocks keep following the target: one above it moves down to it, one below snaps
		// up. At m_FallSpeed 2 and 1/60 s per frame a block moves about 0.033 units.
		if ( m_State == TetrisBlockState.Falling || m_State == TetrisBlockState.Down )
		{
			Vector2 p = transform.position;


			p.y = TetrisArray.INSTANCE.GetTargetPosY( m_Index );
			transform.position += new Vector3( 0 , -CustomDelta.INSTANCE.GetDeltaTime() * m_FallSpeed );

			m_PreviousTarget = p;
			if ( transform.position.y <= p.y ) 
			{
				transform.position = p;
				m_State = TetrisBlockState.Down;
			}
		}
	}

	public void SetIndex( int Index )
	{
		m_Index = Index;
	}

	public TetrisBlockState GetState()
	{
		return m_State;
	}

	public void Disapear( bool BossEnd )
	{
		if ( !BossEnd )
			m_State = TetrisBlockState.Disapearing;
		else
			m_State = TetrisBlockState.DisapearingBOSSEND;
		StartCoroutine(Blink( 10.0f, 11));
	}


	IEnumerator Blink(float speed, int count)
	{
		Renderer _rend = GetComponent<Renderer>();
		Material _mat = _rend.material;
		Color _col = _mat.color;

		float _Mult = 1.0f;
		// The material color is written only when alpha hits 0 or 1, so the block flips between
		// transparent and opaque; starting opaque, the eleventh flip leaves it transparent.
		while(count > 0)
		{
			_col.a -= CustomDelta.INSTANCE.GetDeltaTime() * _Mult * speed;
			
			if(_col.a < 0.0f)
			{
				_col.a = 0.0f;
				_rend.material.color = _col;
				_Mult = -_Mult;
				count -= 1;
			}
			
			if(_col.a > 1.0f)
			{
				_col.a = 1.0f;
				_rend.material.color = _col;
				_Mult = -_Mult;
				count -= 1;
			}
			
			yield return new WaitForEndOfFrame();
		}
		m_State = TetrisBlockState.Destroyed;
		GetComponent<Collider2D>().enabled = false;
	}
}
