/*
 * Types a TextMeshPro label's text out one character at a time with a trailing underscore,
 * resizing the label to fit each step. Awake captures the authored text and clears the label, and
 * Run, called from Start or externally, restarts the typing coroutine. A Cursor component is
 * stopped while typing and given the full text afterwards.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using TMPro;
using Random = System.Random;

[RequireComponent(typeof(TextMeshProUGUI))]
public class AutoType : MonoBehaviour
{
	[HideInInspector] public RectTransform rect;

	[Header("< ----- Settings ----- >")]

	[Tooltip("The auto-type rate")]
	public float speed = 0.05f;

	[Tooltip("The width of the text component before it auto-wraps")]
	public float maxWidth = 0f;

	[Tooltip("Auto-Play ?")]
	public bool playOnStart;

	private IEnumerator coroutine;
	private string _empty = string.Empty;

	private Cursor _cursor;
	private TextMeshProUGUI _uiText;
	private char[] _characters;
	private char[] _originalCharacters;
	private StringBuilder _stringBuilder;

	void Awake()
	{
		rect = transform as RectTransform;
		_cursor = GetComponent<Cursor>();

		if( _cursor == null )
		{
			_cursor = gameObject.AddComponent<Cursor>();
		}

		_uiText = GetComponent<TextMeshProUGUI>();
		_stringBuilder = new StringBuilder();
		_characters = _uiText.text.ToCharArray();
		// Keeps the authored array; ResetText swaps in a new array rather than altering this one,
		// so OriginalText can restore it.
		_originalCharacters = _characters;
		_uiText.SetText( string.Empty );

		// A zero width means wrap at the rect's own width.
		if( maxWidth == 0f )
		{
			maxWidth = rect.sizeDelta.x;
		}
	}

	void Start()
	{
		if( playOnStart )
		{
			Run();
		}
	}

	public void ResetText( string text )
	{
		_characters = text.ToCharArray();
	}

	public void OriginalText()
	{
		_characters = _originalCharacters;
	}

	public void Run()
	{
		if( coroutine != null ) StopCoroutine( coroutine );
		
		// Clearing the builder makes a restart type from empty instead of appending to the old
		// text.
		_stringBuilder.Length = 0;
		_uiText.SetText( _empty );

		coroutine = typeRoutine();
		StartCoroutine( coroutine );
	}

	IEnumerator typeRoutine()
	{
		if( _cursor != null )
		{
			_cursor.shouldRun = false;
		}

		Vector2 size = Vector2.zero;

		foreach( var character in _characters )
		{
			// Drops the previous trailing underscore before adding the next character, so "ab"
			// shows "a_" then "ab_"; on the first pass the builder is empty and nothing is
			// removed.
			if( _stringBuilder.Length > 0 )
			{
				_stringBuilder.Remove( _stringBuilder.Length - 1, 1 );
			}

			_stringBuilder.Append( character );
			_stringBuilder.Append( '_' );
			
			_uiText.SetText( _stringBuilder );
			size = _uiText.GetPreferredValues();

			// Caps the width at maxWidth while the height follows the preferred text height.
			if( size.x >= maxWidth )
			{
				_uiText.rectTransform.sizeDelta = new Vector2( maxWidth, size.y );
			}
			else
			{
				_uiText.rectTransform.sizeDelta = size;
			}

			yield return new WaitForSeconds( speed );
		}
        
		if( _cursor != null )
		{
			_cursor.Reset( new string(_characters) );
			_cursor.shouldRun = true;
		}
	}	
}
