/*
 * Base class that fetches one map image asynchronously under a timeout. LoadMapImage resets the
 * finished flag, asks the subclass for a URL, then starts a one-shot timer; the URL callback
 * downloads the image through the proxy prefix. Download completion and timer expiry both call
 * NotifyFinish. Only the first raises OnFinish, with a bitmap or null.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Media.Imaging;
using Solvelin.WebGIS.Presentation.ImageSupport.MapImages;
using Solvelin.WebGIS.Presentation.Support;

namespace Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders
{
   public abstract class ImageLoader
   {
      #region Events
      public event EventHandler<ImageLoaderEventArgs> OnFinish;
      #endregion

      #region Properties
      /// <summary>
      /// Milliseconds before a load is reported as failed; set to 5000 by the constructor and not
      /// changeable from outside.
      /// </summary>
      public int LoadTimeout { get; private set; }
      #endregion

      #region Variables
      private Timer _Timer;
      /// <summary>
      /// 0 while a load is pending, 1 once it has been reported; an int so Interlocked can swap it.
      /// </summary>
      private int _Finished;
      #endregion

      #region CTOR
      public ImageLoader()
      {
         LoadTimeout = 5000;
      }
      #endregion

      #region Methods
      public void LoadMapImage(MapImageBasicSettings BaseSettings, MapImageVariableSettings VarSettings)
      {
         Interlocked.Exchange(ref _Finished, 0);
         CreateUrl(BaseSettings, VarSettings, LoadImageFromUrl);
         // A period of 0 makes the timer fire once. If the image finishes before this assignment,
         // as the synchronous AGS callback can allow, the timer still fires later and NotifyFinish
         // returns early.
         _Timer = new Timer(TimerCallback, null, LoadTimeout, 0);
      }

      protected abstract void CreateUrl(MapImageBasicSettings BaseSettings, MapImageVariableSettings VarSettings, Action<string> OnUrlCreated);

      private void LoadImageFromUrl(string Url)
      {
         using (var client = new WebClient())
         {
            client.OpenReadCompleted += this.webClient_OpenReadCompleted;
            client.OpenReadAsync(UriProxyHandler.PrefixProxy(Url));
         }
      }

      private void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
      {
         BitmapImage bitmap = null;
         try
         {
            bitmap = new BitmapImage();
            // e.Result throws when the download failed, so the bitmap becomes null and is reported
            // as a failure.
            bitmap.StreamSource = e.Result;
         }
         catch (Exception)
         {
            bitmap = null;
         }

         NotifyFinish(bitmap);
      }

      private void TimerCallback(object state)
      {
         NotifyFinish(null);
      }

      private void NotifyFinish(BitmapImage bi)
      {
         // Whichever caller first swaps in 1 reports; every later call, such as a timer firing
         // after a download, returns here.
         if (Interlocked.Exchange(ref _Finished, 1) == 1)
            return;

         // Taking the timer out atomically lets only one caller dispose it.
         var timer = Interlocked.Exchange(ref _Timer, null);
         if (timer != null)
            timer.Dispose();

         // The local copy keeps the handler from turning null between the check and the call.
         var handler = OnFinish;
         if (handler != null)
         {
            // On timeout this runs on the timer's thread-pool thread, not the thread that started
            // the load.
            handler(this, new ImageLoaderEventArgs { CustomImage = bi });
         }
      }
      #endregion
   }
}
