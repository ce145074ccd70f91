using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;

namespace PodcastDiscovery
{
	/// <summary>
	/// Walks a server-supplied queue of fingerprint IDs for one podcast session and keeps a short
	/// go back history. _creativeQueue maps each ID to whether it was locked in this cycle.
	/// _currentCreativeIndex is a position in the queue's key order. A value of -1 stands for "no
	/// fingerprint" throughout.
	/// </summary>
	internal sealed class ClsCreative
	{
		private readonly ClsWebApiClient _waClient;
		private readonly ILog _log;
		private Dictionary<int, bool> _creativeQueue;
		private List<int> _goBackList;
		private List<int> _splitList;
		private int _currentCreativeIndex;
		private int _currentGoBackIndex;
		private bool _currentQueuePreviouslyRefreshed;

		/// <summary>
		/// The go back list holds at most three IDs, newest first.
		/// </summary>
		private const int GoBackMaxCount = 3;

		private LockAndRetrievalResult _creative;
		private PodcastSessionData _podcastSessionData;
		private int _fingerprintId;
		private int _lastSkippedFpId;

		public ClsCreative(ClsWebApiClient waClient, ILog log)
		{
			_log = log ?? throw new ArgumentNullException(nameof(log));
			_waClient = waClient;
			_fingerprintId = _lastSkippedFpId = -1;
		}

		public async Task<bool> StartSession()
		{
			try
			{
				var response = await _waClient.StartPodcastSession(DateTimeOffset.Now);
				_podcastSessionData = response.Success ? response.PodcastSessionData : null;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}

			return _podcastSessionData != null;
		}

		public async Task EndSession()
		{
			await _waClient.EndDiscoverySession();
		}

		public async Task<AdminParameters> GetAdministrativeParameters()
		{
			return await _waClient.GetAdministrativeParameters();
		}

		public async Task<IList<MarketInfo>> GetListOfMarkets()
		{
			return await _waClient.GetAllMarkets();
		}

		/// <summary>
		/// Rebuilds the queue from the server and resets the position. With restoreQueuePosition,
		/// the previous queue must already exist, because its visited entries are read to filter
		/// the new list.
		/// </summary>
		public async Task<bool> GetListOfCreatives(int marketId, int sortOrder, int languageId, bool restoreQueuePosition = false)
		{
			_splitList = new List<int>();
			_currentCreativeIndex = 0;
			_currentGoBackIndex = -1;
			var fingerprintIds = await _waClient.GetFingerprintIDs(marketId, sortOrder, languageId);

			if (restoreQueuePosition)
			{
				// Remove previously visited creatives from listing
				var removed = fingerprintIds.RemoveAll(fp => _creativeQueue.Any(visited => visited.Key == fp && visited.Value));
				_log.Info($"{removed} previously visited creative(s) removed.");
			}
			else
			{
				_goBackList = new List<int>(GoBackMaxCount);
			}

			_creativeQueue = new Dictionary<int, bool>();

			// Once a restored refresh has set _currentQueuePreviouslyRefreshed, later calls leave
			// the queue empty and return false until RemoveCreatives clears the flag without
			// persisting. Dictionary.Add throws ArgumentException if the server lists an ID twice.
			if (!_currentQueuePreviouslyRefreshed)
			{
				// Add remaining creatives to queue
				fingerprintIds.ForEach(id => _creativeQueue.Add(id, false));
			}

			bool retVal = _creativeQueue != null && _creativeQueue.Count > 0;

			if (retVal)
			{
				_log.Info($"{_creativeQueue.Count} fingerprint(s) available in queue.");

				if (restoreQueuePosition)
				{
					// If the last creative we were at still exists in the queue, AND was NOT the last creative we obtained, then set queue position after the last creative in the queue.
					bool inQueue = creativeIDs.Exists(id => id == _lastSkippedFpId) && creativeIDs.Last() != _lastSkippedFpId;
					// Example: keys [5, 8, 9] with 8 as the last skipped ID give index 2. If 9 was
					// last skipped, or the ID is absent, the walk starts at 0.
					_currentCreativeIndex = inQueue ? creativeIDs.IndexOf(_lastSkippedFpId) + 1 : 0;
				}
			}
			else
			{
				// An empty result forgets the last skipped ID, so a later restore does not look
				// for it.
				_lastSkippedFpId = -1;
			}

			if (restoreQueuePosition)
			{
				_currentQueuePreviouslyRefreshed = true;
			}

			return retVal;
		}

		/// <summary>
		/// Builds a fresh list on every access. Indexes are positions in the dictionary's key
		/// order, so inserting or removing keys shifts them.
		/// </summary>
		private List<int> creativeIDs => _creativeQueue.Keys.ToList();

		/// <summary>
		/// Also stores the result in _fingerprintId, which later actions and UnlockCreative act on.
		/// Returns -1 once the index passes the end.
		/// </summary>
		private int GetCurrentFingerprintId()
		{
			bool isAvailable = _creativeQueue != null && _creativeQueue.Count > _currentCreativeIndex;
			return _fingerprintId = isAvailable ? creativeIDs[_currentCreativeIndex] : -1;
		}

		/// <summary>
		/// Walks the go back list from newest to oldest, one step per call. When it runs out it
		/// returns -1 and clears the list, so CanGoBack is false afterwards.
		/// </summary>
		private int GetPreviousFingerprintId()
		{
			// Get the next Fingerprint ID in the go back list
			int fingerprintId = -1;

			if (_goBackList != null && _goBackList.Any())
			{
				fingerprintId = _currentGoBackIndex + 1 < _goBackList.Count ? _goBackList[++_currentGoBackIndex] : -1;
			}

			if (fingerprintId == -1)
			{
				_currentGoBackIndex = -1;
				_goBackList?.Clear();
			}
			else
			{
				_log.Info($"Current index in Go Back queue: {_currentGoBackIndex}; Queue Size: {_goBackList.Count}");
			}

			// Move the queue position to the go back fingerprint; a refreshed queue that no longer holds it
			// gets it back at the queue position, so the actions go to it and the queue then goes on from there
			_fingerprintId = fingerprintId;
			int index = creativeIDs.IndexOf(fingerprintId);
			// Example: queue [4, 7, 9] at index 2 with go back ID 3 becomes [4, 7, 3, 9] with 3
			// marked visited, and the index stays 2. An ID already in the queue moves the index to
			// it instead.
			if (index == -1 && fingerprintId != -1)
			{
				var queue = _creativeQueue.ToList();
				index = _currentCreativeIndex;
				queue.Insert(index, new KeyValuePair<int, bool>(fingerprintId, true));
				_creativeQueue = queue.ToDictionary(entry => entry.Key, entry => entry.Value);
			}
			if (index != -1 && fingerprintId != -1)
			{
				_currentCreativeIndex = index;
			}

			return fingerprintId;
		}

		/// <summary>
		/// Locks one given fingerprint, always as a go back request. StartSession must have
		/// succeeded first, since the session ID is read from its data. Fields change only if the
		/// call does not throw.
		/// </summary>
		public async Task<LockAndRetrievalResult> LockCreativeById(int fingerprintId)
		{
			LockAndRetrievalResult creative = new LockAndRetrievalResult();

			try
			{
				creative = await _waClient.GetFingerprint(fingerprintId, _podcastSessionData.SessionId, true);
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}

			_fingerprintId = fingerprintId;
			_creative = creative;
			return creative;
		}

		/// <summary>
		/// Locks the next available fingerprint, passing over split-history IDs and IDs the server
		/// refuses, until one locks or the source returns -1. A go back failure stops at once
		/// instead of moving on.
		/// </summary>
		public async Task<LockAndRetrievalResult> LockCreativeInQueue(bool isGoBack = false)
		{
			bool locked = false;
			LockAndRetrievalResult lrr = new LockAndRetrievalResult();
			bool found;
			
			do
			{
				// isGoBack can be set true further down. From then on, later passes draw from the
				// go back list instead of the queue.
				int fingerprintId = isGoBack ? GetPreviousFingerprintId() : GetCurrentFingerprintId();
				bool isInSplitHistory = IsInSplitHistory(fingerprintId);
				found = fingerprintId != -1;

				if (found)
				{
					try
					{
						// A creative that is still in the go back list is always requested as a go back
						isGoBack = isGoBack || IsInGoBackQueue(fingerprintId);
						// A split-history ID is never sent. The default result has Success false,
						// so it is handled like a refused lock.
						lrr = isInSplitHistory ? new LockAndRetrievalResult() : await _waClient.GetFingerprint(fingerprintId, _podcastSessionData.SessionId, isGoBack);
						locked = lrr.Success;

						if (!locked)
						{
							_currentCreativeIndex++;

							if (isGoBack && !isInSplitHistory)
							{
								// If a go back was requested, locking the creative failed, and the fingerprint is not in the Split History, then return lrr.
								// Otherwise, fall through and loop around again
								return lrr;
							}
						}
						else
						{
							_creativeQueue[fingerprintId] = true; // Update queue by marking last queried fp id accordingly so it's clear which creatives are still yet to be accessed in this cycle.
						}
					}
					catch (Exception ex)
					{
						// In a forward walk, a thrown request is not logged, and the loop goes on
						// to the next ID.
						_currentCreativeIndex++;
						if (isGoBack && !isInSplitHistory)
						{
							// If a go back was requested, locking the creative failed, and the fingerprint is not in the Split History, then rethrow.
							// Otherwise, fall through and loop around again
							_log.Error(ex);
							throw;
						}
					}
				}
				else
				{
					// lrr may still hold the last refused result here, including its ErrorMessage.
					lrr.EndOfQueue = true;
				}

			} while (found && !locked);

			_creative = lrr;
			return lrr;
		}

		/// <summary>
		/// Requires a prior lock, because _creative is read without a null check. On a go back skip
		/// the end time equals the start time, the index steps back instead of forward, and the ID
		/// is not added to the go back list again.
		/// </summary>
		public async Task<bool> SkipCreative(TimeSpan cumulativeTime, DateTimeOffset processStartTime, bool isSearchMode, bool isGoBack = false)
		{
			bool retVal = false;
			if (_creative.Success)
			{
				int fingerprintId = isSearchMode ? _fingerprintId : GetCurrentFingerprintId();
				if (fingerprintId > 0)
				{
					retVal = await _waClient.SkipFingerprint(
						fingerprintId,
						_creative.PodcastSessionAdId,
						cumulativeTime,
						processStartTime,
						isGoBack ? processStartTime : DateTimeOffset.Now,
						isGoBack
					);

					if (retVal && !isSearchMode)
					{
						// Kept so that a restored queue can resume after this ID.
						_lastSkippedFpId = fingerprintId;

						if (isGoBack)
						{
							_currentCreativeIndex--;
						}
						else
						{
							_currentCreativeIndex++;

							// If new skip, add to go back list to retain more context for user --- otherwise ignore
							AddToGoBackQueue(fingerprintId);
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Same flow as a forward skip: on success outside search mode, the index advances and the
		/// ID joins the go back list.
		/// </summary>
		public async Task<bool> JunkCreative(TimeSpan cumulativeTime, DateTimeOffset processStartTime, bool isSearchMode)
		{
			bool retVal = false;
			if (_creative.Success)
			{
				int fingerprintId = isSearchMode ? _fingerprintId : GetCurrentFingerprintId();

				if (fingerprintId > 0)
				{
					retVal = await _waClient.JunkFingerprint(
						fingerprintId,
						_creative.PodcastSessionAdId,
						cumulativeTime,
						processStartTime,
						DateTimeOffset.Now
					);

					if (retVal && !isSearchMode)
					{
						_currentCreativeIndex++;

						// If valid junking action, add to go back list to retain context for user
						AddToGoBackQueue(fingerprintId);
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Same flow as JunkCreative, with the title and ad type sent along.
		/// </summary>
		public async Task<bool> TitleCreative(
			int titleId,
			AdType adTypeId,
			TimeSpan cumulativeTime,
			DateTimeOffset processStartTime,
			bool isSearchMode
		)
		{
			bool retVal = false;

			if (_creative.Success)
			{
				int fingerprintId = isSearchMode ? _fingerprintId : GetCurrentFingerprintId();

				if (fingerprintId > 0)
				{
					retVal = await _waClient.TitleFingerprint(
						fingerprintId,
						titleId,
						adTypeId,
						_creative.PodcastSessionAdId,
						cumulativeTime,
						processStartTime,
						DateTimeOffset.Now
					);

					if (retVal && !isSearchMode)
					{
						_currentCreativeIndex++;

						// If Valid Titling action, add to go back list to retain context for user
						AddToGoBackQueue(fingerprintId);
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// SplitFingerprint reports no result, so the index advances and the ID enters the split
		/// history even when the server answers with an error. The split history is updated in
		/// search mode too.
		/// </summary>
		public async Task SplitCreative(
			TimeSpan cumulativeTime,
			DateTimeOffset processStartTime,
			List<PodcastSplit> segments,
			bool isSearchMode
		)
		{
			if (_creative.Success)
			{
				int fingerprintId = isSearchMode ? _fingerprintId : GetCurrentFingerprintId();

				if (fingerprintId > 0)
				{
					await _waClient.SplitFingerprint(
						fingerprintId,
						_creative.PodcastSessionAdId,
						_podcastSessionData.SessionId,
						(_creative.FingerprintData.AfpUrl?.ToString() ?? ""),
						_creative.FingerprintData.SourceId,
						segments,
						cumulativeTime,
						processStartTime,
						DateTimeOffset.Now
					);

					if (!isSearchMode)
					{
						_currentCreativeIndex++;
					}

					// Adding to the split history also drops the ID from the go back list, so it
					// cannot be revisited.
					AddToSplitHistory(fingerprintId);
				}
			}
		}
		
		private bool IsInGoBackQueue(int fingerprintId)
		{
			return _goBackList != null && _goBackList.Contains(fingerprintId);
		}

		private bool IsInSplitHistory(int fingerprintId)
		{
			return _splitList != null && _splitList.Contains(fingerprintId);
		}

		/// <summary>
		/// _goBackList must already exist. Example: [7, 5, 2] plus 9 gives [9, 7, 5], and 2 is
		/// dropped.
		/// </summary>
		private void AddToGoBackQueue(int fingerprintId)
		{
			if (!_goBackList.Contains(fingerprintId))
			{
				_goBackList = _goBackList.Prepend(fingerprintId).Take(GoBackMaxCount).ToList();
				_log.Info($"Creative enlisted in Go Back Queue. Go Back Max: {GoBackMaxCount}; Current Size: {_goBackList.Count}");

				_currentGoBackIndex = -1;
			}

			// Regardless if fingerprintId "can't" be added again because it's already in the full go back queue, go to the prior item on next attempt
			_currentGoBackIndex = _currentGoBackIndex > -1 ? _currentGoBackIndex - 1 : -1;
		}

		private void RemoveFromGoBackQueue(int fingerprintId)
		{
			if (_goBackList == null)
			{
				_goBackList = new List<int>(GoBackMaxCount);
			}

			if (_goBackList.Remove(fingerprintId))
			{
				_currentGoBackIndex = -1;
			}
		}

		private void AddToSplitHistory(int fingerprintId)
		{
			if (_splitList == null)
			{
				_splitList = new List<int>();
			}

			if (!_splitList.Contains(fingerprintId))
			{
				_splitList.Add(fingerprintId);
			}

			RemoveFromGoBackQueue(fingerprintId);
		}

		private async Task<bool> UnlockCreative()
		{
			bool retVal = false;

			if (_creative.Success && _fingerprintId > -1)
			{
				retVal = await _waClient.UnlockFingerprint(_fingerprintId);
				// A successful unlock counts as the last skipped ID when a restored queue resumes.
				_lastSkippedFpId = retVal ? _fingerprintId : -1;
			}

			return retVal;
		}

		public async Task RemoveCreatives(bool persistQueue = false)
		{
			_log.Info("RemoveCreatives method called");

			if (_fingerprintId > 0 && _creative != null && _creative.Success)
			{
				await UnlockCreative();
			}

			if (persistQueue)
			{
				// Example: go back list [9, 7, 5] with 7 current gives index 1, so the next go
				// back returns 5.
				_currentGoBackIndex = IsInGoBackQueue(_fingerprintId) ? _goBackList.IndexOf(_fingerprintId) : -1;
			}
			else
			{
				_creativeQueue?.Clear();
				_goBackList?.Clear();
				_splitList?.Clear();
				_currentCreativeIndex = 0;
				_currentGoBackIndex = _fingerprintId = _lastSkippedFpId = -1;
				
				_currentQueuePreviouslyRefreshed = false;
			}
		}

		public bool HasActiveFingerprint() => _creative != null && _creative.Success && _fingerprintId > 0;
		
		/// <summary>
		/// True only while the index still points at an entry.
		/// </summary>
		public bool HasActiveQueue() => _creativeQueue != null && _creativeQueue.Count > 0 && _currentCreativeIndex <= (_creativeQueue.Count - 1);
	
		public bool HasPreviouslyRefreshedQueue() => _currentQueuePreviouslyRefreshed;

		public bool HasTitledFingerprint() => HasActiveFingerprint() && _creative.SegmentTypeId == SegmentType.KnownSpot && _creative.TitleData.TitledId > 0;
	
		public bool IsOriginalAdType(AdType adType) => adType == _creative.TitleData.AdType;

		public bool IsOriginalTitle(int titleId) => titleId == _creative.TitleData.TitledId;

		/// <summary>
		/// Uses the same test GetPreviousFingerprintId applies before it advances.
		/// </summary>
		public bool CanGoBack()
		{
			return _goBackList != null && _goBackList.Any() && _currentGoBackIndex + 1 < _goBackList.Count;
		}
	}
}
