/*
 * Spinner control whose IsWorking property starts and stops the rotation storyboard defined in the
 * XAML. The Loaded handler fetches the storyboard and sizes the rotating border and its rotation
 * centre from the control's size. Until Loaded has run cStb is null, so a true value set earlier
 * starts the animation when Loaded runs.
 */
using Solvelin.WPFTools;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Threading.Tasks;
using System.Threading;


namespace Solvelin.WPFTools.Controls
{
  public partial class WorkingStatusPresenter : UserControl
  {
    public static readonly DependencyProperty IsWorkingProperty = DependencyProperty.Register("IsWorking", typeof(bool), typeof(WorkingStatusPresenter),
                                                                           new PropertyMetadata(false, IsWorking_Callback));
    private Storyboard cStb;
    private CancellationTokenSource tokenSource = new CancellationTokenSource();

    public bool IsWorking
    {
      get { return (bool)GetValue(IsWorkingProperty); }
      set { SetValue(IsWorkingProperty, value); }
    }

    private static void IsWorking_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      WorkingStatusPresenter pThis = (WorkingStatusPresenter)d;
      if ((bool)e.NewValue)
      {
        // Each start gets a fresh token source. Begin is queued on the UI thread's scheduler, and
        // a false arriving before it runs cancels the token, so the queued start is dropped.
        pThis.tokenSource = new CancellationTokenSource();
        var x = TaskScheduler.FromCurrentSynchronizationContext();
        Task.Factory.StartNew(() => { if (pThis.cStb != null) { pThis.cStb.Begin(); } }, pThis.tokenSource.Token, TaskCreationOptions.None, x);
      }
      else
      {
        if (pThis.cStb != null) { pThis.cStb.Stop(); }
        pThis.tokenSource.Cancel();
      }
    }

    public WorkingStatusPresenter()
    {
      InitializeComponent();
      this.Loaded += new RoutedEventHandler(WSPresenter_Loaded);
    }

    void WSPresenter_Loaded(object sender, RoutedEventArgs e)
    {
      // Preparation
      cStb = (Storyboard)this.Resources["Stb"];
      // The centre is half the control size, 16,16 for the default 32x32, and the rotor is half
      // the size, 16x16.
      RT.CenterX = this.Width / 2;
      RT.CenterY = this.Height / 2;
      Rotor.Width = this.Width * 0.5;
      Rotor.Height = this.Height * 0.5;
      if (IsWorking) { cStb.Begin(); }
    }

    public void SetWorkingStatus(bool WorkingStatus)
    {
      IsWorking = WorkingStatus;
    }
  }
}
