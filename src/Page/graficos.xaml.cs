/*
 * Builds a white page showing an OxyPlot column chart: the constructor fills a plot model with one
 * series of five columns and hands it to the BarChart view declared in the page's XAML.
 */
using OxyPlot;
using OxyPlot.Series;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class graficos : ContentPage
    {
        private PlotModel _plotModel;

        public graficos()
        {
            // Must run first, since it creates BarChart, which the constructor's last line uses.
            InitializeComponent();
            BackgroundColor = Color.White;
            PlotModel = new PlotModel { Title = "Column" };

            var columnSeries = new ColumnSeries { StrokeThickness = 2 };
            // Adds columns with values 1 through 5, one per pass.
            for (int i = 1; i <= 5; i++)
            {
                columnSeries.Items.Add(new ColumnItem(i));
            }

           

            PlotModel.Series.Add(columnSeries);
            BarChart.Model = PlotModel;
        }

        public PlotModel PlotModel
        {
            get { return _plotModel; }
            set { _plotModel = value; }
        }
    }
}
