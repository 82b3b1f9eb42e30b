/*
 * Queues player activations as intents and runs them one at a time. AddIntent ignores an
 * activation that is already queued or running. ProcessNextIntent dequeues an intent only when
 * none is in flight. ProcessIntent checks it, tells GameViewController before and after the
 * activation's Proceed coroutine, then clears _processingIntent so the next call can start
 * another. StopAndClearQueue aborts everything.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;

namespace Handelabra.AeonsEnd.View
{
	public class IntentManager : MonoBehaviour
	{
		/// <summary>
		/// NonSerialized keeps Unity from storing the queue and in-flight intent, so they start
		/// empty.
		/// </summary>
		[System.NonSerialized]
		private Queue<Intent> _intentQueue = new Queue<Intent>();
		[System.NonSerialized]
		private Intent _processingIntent;

		public GameViewController GameViewController;

		public bool IsProcessingIntent => _processingIntent != null;

		public void AddIntent(Activation activation, bool allowProceed, object info, UseActivationJournalEntry replayEntry = null)
		{
			// Duplicates are dropped whether the activation is waiting in the queue or already
			// being processed.
			if (_intentQueue.Any(i => i.Activation == activation))
			{
				return;
			}

			if (_processingIntent?.Activation == activation)
			{
				return;
			}

			var intent = new Intent(activation, allowProceed, info, replayEntry);

			// Only intents allowed to proceed are queued. Others just have GiveInfo called at
			// once, its result unchecked, and are never processed.
			if(allowProceed)
            {
				_intentQueue.Enqueue(intent);
			}
			else
            {
				intent.GiveInfo();
				return;
			}
		}

		public void ProcessNextIntent()
		{
			// Serializes processing: nothing new starts until the coroutine or a failed check
			// clears _processingIntent.
			if (_processingIntent != null)
			{
				return;
			}

			if (!_intentQueue.Any())
			{
				return;
			}

			_processingIntent = _intentQueue.Dequeue();

			ProcessIntent(_processingIntent);
		}

		private void ProcessIntent(Intent intent)
		{
			// Each rejection path clears _processingIntent, otherwise ProcessNextIntent would stay
			// blocked for good.
			if (!intent.Activation.CanBeUsedByView)
			{
				Debug.LogWarning("Discarding activation that cannot be used: " + intent.Activation);
				_processingIntent = null;
				return;
			}

			if (!intent.GiveInfo())
			{
				Debug.LogWarning("Discarding activation from invalid intent: " + intent.Activation);
				_processingIntent = null;
				return;
			}

			if (!intent.AllowProceed)
			{
				Debug.LogWarning("Not proceeding since AllowProceed is false: " + intent.Activation);
				_processingIntent = null;
				return;
			}

			// The controller hears of the activation before it runs, and hears
			// ProceededWithActivation only after its coroutine finishes.
			GameViewController.WillProceedWithActivation(intent.Activation);

			StartCoroutine(ProceedWithActivationCoroutine(intent));
		}

		private IEnumerator ProceedWithActivationCoroutine(Intent intent)
		{
			// Waiting on the activation's own coroutine keeps _processingIntent set for its whole
			// run.
			yield return StartCoroutine(intent.Activation.Proceed());

			GameViewController.ProceededWithActivation(intent.Activation);
			_processingIntent = null;
		}

		public void StopAndClearQueue()
		{
			// Stopping coroutines means an interrupted activation never reaches
			// ProceededWithActivation.
			StopAllCoroutines();
			_intentQueue.Clear();
			_processingIntent = null;
		}

		public bool HasIntent(Activation activation)
		{
			return _processingIntent?.Activation == activation
				|| _intentQueue.Any(i => i.Activation == activation);
		}

		public int GetIntentCount()
		{
			// Counts the in-flight intent too: two queued plus one processing gives 3.
			int count = _intentQueue.Count();

			if (_processingIntent != null)
			{
				count++;
			}

			return count;
		}
	}
}
