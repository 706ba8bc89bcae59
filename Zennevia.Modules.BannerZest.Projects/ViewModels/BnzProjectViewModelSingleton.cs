/*
 * Holds one shared BnzProjectViewModel, created by the static constructor before the class is
 * first used and read through Instance; creating objects of this class makes no new view model.
 */
using System.Windows;


namespace Zennevia.Modules.BannerZest.Projects.ViewModels
{
    public class BnzProjectViewModelSingleton : DependencyObject
    {
        private static BnzProjectViewModel instance;

        static BnzProjectViewModelSingleton() {
            SetInstance(new BnzProjectViewModel());
        }

        public BnzProjectViewModelSingleton() {
        }


        public static BnzProjectViewModel Instance {
            get {
                return instance;
            }
        }

        private static void SetInstance(BnzProjectViewModel viewModel) {
            instance = viewModel;
        }
    }
}
