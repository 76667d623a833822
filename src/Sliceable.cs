/*
 * Models a box made of six face objects that can be cut shorter along local x from either end
 * while its textures stay aligned. Awake caches the renderers and the starting texture offset and
 * scale of the front, back, top and bottom faces, and so must run before any other method here.
 * Slice shrinks the faces and collider, moves both end caps inward, shifts the object so the uncut
 * end stays put and adds the cut to a running total. FixUVTextures then rebuilds each face's UVs
 * from the cached starting values, so the texture looks cut rather than stretched. Reset restores
 * unit size and copies end-cap offsets from another Sliceable.
 */
using UnityEngine;

public class Sliceable : MonoBehaviour
{  
	private Transform _myTransform;	
	public GameObject Front;
	public GameObject Back;
	public GameObject Top;
	public GameObject Bottom;
	public GameObject Left;
	public GameObject Right;
   
	private BoxCollider _collider;
	
	public Texture texture;
	
	private MeshRenderer _frontMesh;
	private MeshRenderer _backMesh;
	private MeshRenderer _topMesh;
	private MeshRenderer _bottomMesh;
	private MeshRenderer _leftMesh;
	private MeshRenderer _rightMesh;
	
	private Vector2 _frontOffset;	
	private Vector2 _frontTextureScale;
	
	private Vector2 _backOffset;	private Vector2 _backTextureScale;
	
	private Vector2 _topOffset;	private Vector2 _topTextureScale;
	private Vector2 _bottomOffset;	private Vector2 _bottomTextureScale;
	
	/// <summary>
	/// Written to the Left or Right face material once that side has been cut.
	/// </summary>
	private Vector2 _insideOffset = new Vector2(0.75f, 0);
	
	/// <summary>
	/// Total width removed from the left; the only total that shifts UV offsets, because a cut on
	/// the right leaves the texture's left start unchanged.
	/// </summary>
	private float _leftChop;
	
	private float _rightChop;

	void Awake () 
	{
		_myTransform = transform;		
		_collider = GetComponent<BoxCollider>();
		
		_frontMesh = Front.GetComponent<MeshRenderer>();
		_backMesh = Back.GetComponent<MeshRenderer>();
		_topMesh = Top.GetComponent<MeshRenderer>();
		_bottomMesh = Bottom.GetComponent<MeshRenderer>();
		_leftMesh = Left.GetComponent<MeshRenderer>();
		_rightMesh = Right.GetComponent<MeshRenderer>();
		
		// Starting UVs are stored once and FixUVTextures always works from them, so repeated
		// slices do not compound.
		_frontOffset = _frontMesh.material.GetTextureOffset("_MainTex");
		_frontTextureScale = _frontMesh.material.GetTextureScale("_MainTex");
		
		_backOffset = _backMesh.material.GetTextureOffset("_MainTex");
		_backTextureScale = _backMesh.material.GetTextureScale("_MainTex");
		 
		_topOffset = _topMesh.material.GetTextureOffset("_MainTex");
		_topTextureScale = _topMesh.material.GetTextureScale("_MainTex");
		
		_bottomOffset = _bottomMesh.material.GetTextureOffset("_MainTex");
		_bottomTextureScale = _bottomMesh.material.GetTextureScale("_MainTex");
		
		SetTexture(texture);
	}
	
	public void Slice(float _cutPosition, bool _short) 
	{		
		// Width shrinks by the size of the cut and is clamped at 0; for example, width 0.8 with a
		// cut of -0.3 gives 0.5.
		float newWidth = Top.transform.localScale.x - Mathf.Abs(_cutPosition);		
		if (newWidth < 0) newWidth = 0;
		
		// When the object's up vector points down, the sign is flipped so the cut is applied to
		// the opposite local end.
		if (_myTransform.up.y < 0) _cutPosition = -_cutPosition; // Up side down		
		// A positive cut trims the left end. For width 1 and a cut of 0.2, the caps move from ±0.5
		// to ±0.4, the width becomes 0.8 and the object moves 0.1, so the right edge stays at 0.5
		// and the left edge moves from -0.5 to -0.3.
		if (_cutPosition > 0)
		{
			_leftChop += _cutPosition;
			
			_leftMesh.material.SetTextureOffset("_MainTex", _insideOffset);
			Left.transform.localPosition = Left.transform.localPosition + new Vector3(_cutPosition / 2, 0, 0);
			Right.transform.localPosition = Right.transform.localPosition - new Vector3(_cutPosition / 2, 0, 0);
			
			Top.transform.localScale = new Vector3(newWidth, 1, 1);
			Bottom.transform.localScale = new Vector3(newWidth, 1, 1);
			Front.transform.localScale = new Vector3(newWidth, 1, 1);
			Back.transform.localScale = new Vector3(newWidth, 1, 1);
			_collider.size = new Vector3(newWidth, 1, 1);
			
			// The sign flip here undoes the one above, so in both cases the object moves half the
			// cut as it was passed in.
			if (_myTransform.up.y < 0)
				_myTransform.position = _myTransform.position - new Vector3(_cutPosition / 2, 0, 0);
			else
				_myTransform.position = _myTransform.position + new Vector3(_cutPosition / 2, 0, 0);
		}
		
		// A negative cut trims the right end; since the value is negative, both caps still move
		// inward by half its size.
		if (_cutPosition < 0)
		{			
			_rightChop += Mathf.Abs(_cutPosition);
			_rightMesh.material.SetTextureOffset("_MainTex", _insideOffset);
			Right.transform.localPosition = Right.transform.localPosition + new Vector3(_cutPosition / 2, 0, 0);
			Left.transform.localPosition = Left.transform.localPosition - new Vector3(_cutPosition / 2, 0, 0);
			
			Top.transform.localScale = new Vector3(newWidth, 1, 1);
			Bottom.transform.localScale = new Vector3(newWidth, 1, 1);
			Front.transform.localScale = new Vector3(newWidth, 1, 1);
			Back.transform.localScale = new Vector3(newWidth, 1, 1);
			_collider.size = new Vector3(newWidth, 1, 1);
			
			if (_myTransform.up.y < 0)
				_myTransform.position = _myTransform.position - new Vector3(_cutPosition / 2, 0, 0);
			else
				_myTransform.position = _myTransform.position + new Vector3(_cutPosition / 2, 0, 0);
		}		
		FixUVTextures();
	}
	
	void FixUVTextures()
	{
		// The offset moves by the left cut and the scale follows the current width: with base
		// offset 0, base scale 1, a left cut of 0.2 and width 0.8, the faces show the 0.2–1.0 span
		// of the texture.
		float _frontX = _frontOffset.x + (_leftChop * _frontTextureScale.x);
		float _backX = _backOffset.x + (_leftChop * _backTextureScale.x);	
		float _topX = _topOffset.x + (_leftChop * _topTextureScale.x);
		float _bottomX = _bottomOffset.x + (_leftChop * _bottomTextureScale.x);
		
		_frontMesh.material.SetTextureOffset("_MainTex", new Vector2(_frontX, _frontOffset.y));
		_frontMesh.material.SetTextureScale("_MainTex", new Vector2(Front.transform.localScale.x * _frontTextureScale.x, _frontTextureScale.y));

		_backMesh.material.SetTextureOffset("_MainTex", new Vector2(_backX, _backOffset.y));
		_backMesh.material.SetTextureScale("_MainTex", new Vector2(Back.transform.localScale.x * _backTextureScale.x, _backTextureScale.y));		
		
		_topMesh.material.SetTextureOffset("_MainTex", new Vector2(_topX, _topOffset.y));
		_topMesh.material.SetTextureScale("_MainTex", new Vector2(Top.transform.localScale.x * _topTextureScale.x, _topTextureScale.y));
		
		_bottomMesh.material.SetTextureOffset("_MainTex", new Vector2(_bottomX, _bottomOffset.y));
		_bottomMesh.material.SetTextureScale("_MainTex", new Vector2(Bottom.transform.localScale.x * _bottomTextureScale.x, _bottomTextureScale.y));
	}
	
	/// <summary>
	/// Applies the texture to all six faces; Awake calls it with the texture set in the Inspector.
	/// </summary>
	public void SetTexture(Texture _texture)
	{
		texture = _texture;
		
		_frontMesh.material.SetTexture("_MainTex", _texture);
		_backMesh.material.SetTexture("_MainTex", _texture);
		_topMesh.material.SetTexture("_MainTex", _texture);
		_bottomMesh.material.SetTexture("_MainTex", _texture);
		_leftMesh.material.SetTexture("_MainTex", _texture);
		_rightMesh.material.SetTexture("_MainTex", _texture);
	}
	
	/// <summary>
	/// Front's x scale stands for the width, because Slice keeps all four long faces at the same
	/// scale.
	/// </summary>
	public float GetCurrentWidth()
	{		
		return Front.transform.localScale.x;
	}

	public float GetCurrentPosition()
	{		
        // World x of the front face's centre.
        return Front.transform.position.x;
	}	

	/// <summary>
	/// Restores unit width, identity rotation and cap positions, but copies the cap texture offsets
	/// from the given Sliceable instead of resetting them.
	/// </summary>
	public void Reset(Sliceable _player) 
	{
		_leftChop = 0;
		transform.localRotation = Quaternion.identity;		
		Top.transform.localScale = new Vector3(1, 1, 1);
		Bottom.transform.localScale = new Vector3(1, 1, 1);
		Front.transform.localScale = new Vector3(1, 1, 1);
		Back.transform.localScale = new Vector3(1, 1, 1);
		_collider.size = new Vector3(1, 1, 1);
		Left.transform.localPosition = new Vector3(-.5f, 0, 0);
		Right.transform.localPosition = new Vector3(.5f, 0, 0);
		_leftMesh.material.SetTextureOffset("_MainTex", _player._leftMesh.material.GetTextureOffset("_MainTex"));
		_rightMesh.material.SetTextureOffset("_MainTex", _player._rightMesh.material.GetTextureOffset("_MainTex"));		
		// With the left cut at 0 and unit scales, this puts the starting UVs back.
		FixUVTextures();
	}
}
