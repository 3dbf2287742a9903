using System;
using System.Linq;
using System.Reflection;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// The program's name, version, company, copyright and description (from its assembly) and the modules it has loaded.
    /// </summary>
    public partial class AboutBox
    {
        public AboutBox()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            AboutBoxViewModel_t viewModel = new AboutBoxViewModel_t
            {
                ProductName = AppConstants.ProductName,
                CompanyName = AppConstants.VendorName,
                Version = assembly.GetName().Version?.ToString(),
                Copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright,
                Description = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description
            };
            // Dynamic assemblies are left out and the rest are sorted by simple name, so the
            // module list is alphabetical.
            foreach (Assembly module in AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic).OrderBy(x => x.GetName().Name))
            {
                viewModel.Modules.Add(new AssemblyModule_t(module));
            }
            DataContext = viewModel;
        }
    }
}
