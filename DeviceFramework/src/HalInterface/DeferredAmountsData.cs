/*
 * Hands one deferred amount request from a producer to an asynchronous waiter. WaitAmounts creates
 * a fresh cancellation source and semaphore on each call, then either returns amounts already
 * stored or waits. Set stores amounts and wakes a waiting call. Reset clears them and cancels the
 * wait, so the waiter gets null. All shared state is guarded by one lock.
 */
namespace HalInterface
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using NorlaZa;

	internal class DeferredAmountsData : IDisposable
	{
		readonly object _sync = new object();

		private SemaphoreSlim DeferredAmountAvailable
		{
			get;
			set;
		}

		private CancellationTokenSource CancellationSrc
		{
			get;
			set;
		}

		public DeviceDeferredAmountRequest Amounts
		{
			get;
			private set;
		}

		public void Set( DeviceDeferredAmountRequest amounts )
		{
			lock ( this._sync )
			{
				this.Amounts = amounts;
				// A release happens only when a waiter exists and has not been woken yet;
				// otherwise the stored amounts are returned immediately by the next WaitAmounts
				// call.
				if ( this.DeferredAmountAvailable == null || this.DeferredAmountAvailable.CurrentCount != 0 )
				{
					return;
				}
				try
				{
					this.DeferredAmountAvailable.Release();
				}
				catch
				{
					this.Amounts = null;
				}
			}
		}

		public void Reset()
		{
			lock ( this._sync )
			{
				this.Amounts = null;
				if ( this.DeferredAmountAvailable == null || this.DeferredAmountAvailable.CurrentCount != 0 )
				{
					return;
				}
				try
				{
					// Cancelling makes the pending WaitAsync throw, and the catch in WaitAmounts
					// turns that into a null result.
					this.CancellationSrc.Cancel();
				}
				catch
				{
				}
			}
		}

		public async Task<DeviceDeferredAmountRequest> WaitAmounts()
		{
			CancellationToken token;
			try
			{
				lock ( this._sync )
				{
					this.CancellationSrc = new CancellationTokenSource();
					token = this.CancellationSrc.Token;
					// The semaphore has count 0 and maximum 1, so one Release from Set wakes the
					// wait.
					this.DeferredAmountAvailable = new SemaphoreSlim( 0, 1 );
					if ( this.Amounts != null )
					{
						return this.Amounts;
					}
				}
				await this.DeferredAmountAvailable.WaitAsync( token );
				return this.Amounts;
			}
			catch
			{
				return null;
			}
			finally
			{
				lock ( this._sync )
				{
					try { this.CancellationSrc.Dispose(); }
					catch { }
					this.CancellationSrc = null;
					try { this.DeferredAmountAvailable.Dispose(); }
					catch { }
					this.DeferredAmountAvailable = null;
				}
				// Clearing the amounts means each stored request is returned at most once.
				this.Amounts = null;
			}
		}

		public void Dispose()
		{
			// Cancelling first ends any pending wait, which then returns null.
			lock ( this._sync )
			{
				if ( this.CancellationSrc != null )
				{
					try
					{
						this.CancellationSrc.Cancel();
					}
					catch { }
					try
					{
						this.CancellationSrc.Dispose();
					}
					catch { }
					this.CancellationSrc = null;
				}
				if ( this.DeferredAmountAvailable != null ) {
					try
					{
						this.DeferredAmountAvailable.Dispose();
					}
					catch { }
					this.DeferredAmountAvailable = null;
				}
			}
		}
	}

}
