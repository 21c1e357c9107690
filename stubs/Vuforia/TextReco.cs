// Stand-in for Vuforia's text recognition (TextRecoBehaviour, ITextRecoEventHandler, Word, WordResult,
// OrientedBoundingBox): no recogniser; the host reports the words the camera reads.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITextRecoEventHandler
	{
		void OnInitialized();
		void OnWordDetected(WordResult wordResult);
		void OnWordLost(Word word);
	}

	public class Word
	{
		public Word(string stringValue)
		{
			this.StringValue = stringValue;
		}

		public string StringValue { get; private set; }
	}

	public struct OrientedBoundingBox
	{
		public OrientedBoundingBox(Vector2 center, Vector2 halfExtents)
		{
			this.Center = center;
			this.HalfExtents = halfExtents;
		}

		public Vector2 Center { get; private set; }
		public Vector2 HalfExtents { get; private set; }
	}

	public class WordResult
	{
		public WordResult(Word word, OrientedBoundingBox obb)
		{
			this.Word = word;
			this.Obb = obb;
		}

		public Word Word { get; private set; }
		public OrientedBoundingBox Obb { get; private set; }
	}

	public class TextRecoBehaviour : MonoBehaviour
	{
		List<ITextRecoEventHandler> handlers;

		/// <summary>The recogniser counts as initialised at once, so the handler hears OnInitialized here.</summary>
		public void RegisterTextRecoEventHandler(ITextRecoEventHandler handler)
		{
			if (this.handlers == null)
			{
				this.handlers = new List<ITextRecoEventHandler>();
			}
			this.handlers.Add(handler);
			handler.OnInitialized();
		}

		/// <summary>Host entry: the camera read a word.</summary>
		public void ReportWordDetected(WordResult wordResult)
		{
			this.Each(handler => handler.OnWordDetected(wordResult));
		}

		/// <summary>Host entry: a word read before left the view.</summary>
		public void ReportWordLost(Word word)
		{
			this.Each(handler => handler.OnWordLost(word));
		}

		void Each(System.Action<ITextRecoEventHandler> call)
		{
			if (this.handlers == null)
			{
				return;
			}
			foreach (ITextRecoEventHandler handler in this.handlers.ToArray())
			{
				call(handler);
			}
		}
	}
}
