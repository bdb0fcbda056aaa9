/*
 * Filters a shared project list by name. The constructor installs its Filter predicate on the
 * given container, and each refresh of that container's view runs the predicate on every item.
 * Typing into FilterPattern changes nothing on its own. The view is refreshed only when UseFilter
 * changes or when the Enter command runs.
 */
using Solvelin.WPFTools;
using Solvelin.WPFTools.Collections;
using Solvelin.WPFTools.Commands;
using System;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.Project
{
  public class ProjectFilter : ViewModelBase
  {
    private bool _UseFilter;
    private string _FilterPattern = string.Empty;
    private ObservableValuesContainer<ProjectDef> _Projects;
    
    public string FilterPattern
    {
      get
      {
        return this._FilterPattern;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._FilterPattern))
        {
          this._FilterPattern = value;
          this.NotifyPropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>) (() => this.FilterPattern));
        }
      }
    }

    public bool UseFilter
    {
      get
      {
        return this._UseFilter;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._UseFilter))
        {
          this._UseFilter = value;
          this.NotifyPropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>) (() => this.UseFilter));
          this.RefreshOutput();
        }
      }
    }

    public RelayCommand<KeyEventArgs> ProjectFilterKeyEnterCommand { get; set; }

    public ProjectFilter(ObservableValuesContainer<ProjectDef> cProjects)
    {
      ProjectFilterKeyEnterCommand = new RelayCommand<KeyEventArgs>(ProjectFilterKeyEnter, ProjectFilterKeyEnterCanExecute);
      _Projects = cProjects;
      _Projects.Filter = Filter;
    }

    /// <summary>
    /// The first Enter switches filtering on, and that setter already refreshes the view. Once
    /// filtering is on, each further Enter refreshes the view with the current pattern.
    /// </summary>
    private void ProjectFilterKeyEnter(KeyEventArgs cParam)
    {
      if (UseFilter)
      {
        this.RefreshOutput();
      }
      else
      {
        this.UseFilter = true;
      }
    }

    private bool ProjectFilterKeyEnterCanExecute(object cParam)
    {
      return true;
    }

    private void RefreshOutput()
    {
      this._Projects.LxT.Refresh();
    }

    /// <summary>
    /// Case-insensitive substring match on Name. The pattern "map" keeps "Town Map", and an empty
    /// pattern keeps every item. With UseFilter off, every item passes.
    /// </summary>
    private bool Filter(object cValue)
    {
      if (UseFilter)
      {
        string filterPattern = this.UseFilter ? this.FilterPattern.ToLower() : string.Empty;
        return ((ProjectDef)cValue).Name.ToLower().Contains(filterPattern);
      }
      else
      {
        return true;
      }
    }
  }
}
