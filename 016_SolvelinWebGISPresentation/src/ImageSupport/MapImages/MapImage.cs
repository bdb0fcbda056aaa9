/*
 * Holds one service's fixed settings and drives a loader that a subclass provides. Load clears the
 * previous image, records the extent and size, and starts the loader. When the loader finishes,
 * the image and message are stored and OnFinish is raised.
 */
using System;
using System.Windows.Media.Imaging;
using Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders;

namespace Solvelin.WebGIS.Presentation.ImageSupport.MapImages
{
   abstract class MapImage
   {
      #region Events
      public event EventHandler OnFinish;
      #endregion

      #region Properties
      /// <summary>
      /// Set to the service URL when loading failed and cleared to null on success.
      /// </summary>
      public string Message { get; set; }

      public MapImageBasicSettings BaseSettings { get; private set; }

      public MapImageVariableSettings VarSettings { get; private set; }

      public BitmapImage Image { get; private set; }

      /// <summary>
      /// Subclasses must assign this and subscribe Loader_OnFinish in their constructor, because
      /// Load uses it directly.
      /// </summary>
      protected ImageLoader ImageLoader { get; set; }
      #endregion

      #region CTOR
      public MapImage(MapImageBasicSettings gBaseSettings)
      {
         BaseSettings = gBaseSettings;
      }
      #endregion

      #region Methods
      public void Load(MapImageVariableSettings gVarSettings)
      {
         // Cleared first so readers never see the previous extent's image while a new one loads.
         Image = null;
         VarSettings = gVarSettings;
         ImageLoader.LoadMapImage(BaseSettings, VarSettings);
      }

      protected void Loader_OnFinish(object sender, ImageLoaderEventArgs e)
      {
         Message = (e.CustomImage == null) ? BaseSettings.MapServiceUrl : null;
         Image = e.CustomImage;
         NotifyFinish();
      }

      private void NotifyFinish()
      {
         // After a timeout this can run on a thread-pool thread.
         if (OnFinish != null)
         {
            OnFinish(this, new EventArgs());
         }
      }
      #endregion
   }
}
