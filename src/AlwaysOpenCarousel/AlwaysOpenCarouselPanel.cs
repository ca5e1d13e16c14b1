using System;
using valleza.Plugins;
using Infragistics.Windows.Controls;

namespace AlwaysOpenCarousel
{
	/// <summary>
	/// Carousel panel that works out the centred item after each animated scroll and reports its
	/// position to CarouselMove listeners.
	/// </summary>
	internal class AlwaysOpenCarouselPanel : XamCarouselPanel
	{
		public int CurrentIndex;

		private CarouselMoveHandler carouselMove;

		public event CarouselMoveHandler CarouselMove
		{
			add
			{
				valleza.Plugins.CarouselMoveHandler carouselMoveHandler = carouselMove;
				valleza.Plugins.CarouselMoveHandler expectedHandler;
				// Retries until no other thread has swapped the handler between the read and the
				// exchange, so concurrent subscriptions are not lost.
				do
				{
					expectedHandler = carouselMoveHandler;
					carouselMoveHandler = System.Threading.Interlocked.CompareExchange<valleza.Plugins.CarouselMoveHandler>(ref carouselMove, (valleza.Plugins.CarouselMoveHandler)Delegate.Combine(expectedHandler, value), expectedHandler);
				}
				while ((object)carouselMoveHandler != expectedHandler);
			}
			remove
			{
				valleza.Plugins.CarouselMoveHandler carouselMoveHandler = carouselMove;
				valleza.Plugins.CarouselMoveHandler expectedHandler;
				do
				{
					expectedHandler = carouselMoveHandler;
					carouselMoveHandler = System.Threading.Interlocked.CompareExchange<valleza.Plugins.CarouselMoveHandler>(ref carouselMove, (valleza.Plugins.CarouselMoveHandler)Delegate.Remove(expectedHandler, value), expectedHandler);
				}
				while ((object)carouselMoveHandler != expectedHandler);
			}
		}

		public int GetTotalItemCount()
		{
			return base.TotalItemCount;
		}

		/// <summary>
		/// The carousel's name for CurrentIndex: the one-based centred item, worked out afresh, as
		/// CurrentIndex is otherwise only set after a scroll (items added on load come before any).
		/// </summary>
		public int CurrentItem
		{
			get { UpdateCurrentIndex(); return CurrentIndex; }
		}

		/// <summary>
		/// Called after items were added: works out the centred item again and lays the items out.
		/// </summary>
		public void UpdateItems()
		{
			UpdateCurrentIndex();
			InvalidateMeasure();
		}

		protected override void OnAnimatedScrollComplete(int firstVisibleItem)
		{
			UpdateCurrentIndex();
			if (carouselMove != null)
			{
				carouselMove(CurrentIndex);
			}
		}

		internal void UpdateCurrentIndex()
		{
			// Centre is the first visible index plus half the visible count; with 10 items, first
			// 8 and 5 per page this gives 10, which wraps to 0 and is reported as 1.
			CurrentIndex = base.FirstVisibleItemIndex + base.ItemsPerPageResolved / 2;
			if (CurrentIndex >= base.TotalItemCount)
			{
				CurrentIndex -= base.TotalItemCount;
			}
			// Reported position is one-based, so listeners get 1 to TotalItemCount rather than a
			// zero-based index.
			CurrentIndex++;
		}
	}
}

namespace valleza.Plugins
{
	/// <summary>
	/// Reports the one-based item that a carousel scroll ended on.
	/// </summary>
	public delegate void CarouselMoveHandler(int button);

	/// <summary>
	/// The name under which the carousel (Carousel.xaml, Carousel.xaml.cs) uses
	/// AlwaysOpenCarouselPanel.
	/// </summary>
	internal class CFCarouselPanel : AlwaysOpenCarousel.AlwaysOpenCarouselPanel
	{
	}
}
