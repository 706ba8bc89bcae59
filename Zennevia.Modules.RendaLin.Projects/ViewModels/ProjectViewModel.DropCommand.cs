/*
 * Handles a drop of images onto the project's view. Each dropped image is either placed on the
 * slide at once, when the media collection already knows its library id, or added to the project's
 * medias with a placement action queued in _tasks for once the media exists. For a single image, a
 * browser script reports what lies under the drop point, and that result chooses between replacing
 * an existing media, duplicating one with Ctrl held, or a plain add. The command is built on first
 * read and closes the popup after every drop.
 */
using System.Windows;
using System.Windows.Input;
using Zennevia.MediaManager.IO;
using Zennevia.Wpf.Controls;
using Zennevia.Modules.RendaLin.Projects.Models;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public partial class ProjectViewModel : Zennevia.Modules.Projects.ViewModels.ProjectViewModel, IProjectViewModel
    {
        /// <summary>
        /// Created on first get and cached in _dropCommand. The setter replaces the cached command,
        /// so later gets return whatever was set.
        /// </summary>
        public ICommand DropCommand
        {
            get
            {
                if (_dropCommand == null)
                    _dropCommand = new Zennevia.Wpf.Commands.DelegateCommand<Zennevia.Wpf.Behaviors.ItemsControlShellDragDropBehavior.DragParam>(
                        dragParam =>
                        {
                            // Captured once per drop. The single-item branches look up and
                            // overwrite entries through this reference, while adds go through
                            // Project again.
                            MediaCollection<Zennevia.MediaManager.IO.IMedia> medias = ((IProject)Project).Medias;

                            // A null or empty Items list skips all media work, but the popup still
                            // closes below.
                            if ((dragParam.Items) != null && (dragParam.Items).Count > 0)
                            {
                                // The point is taken once, relative to the sender element, so
                                // every image of a multi-item drop is placed at the same X and Y.
                                Point pointReferentielContainer = dragParam.DragEventArgs.GetPosition(dragParam.Sender as IInputElement);
                                // Every dropped item is cast to IRendaLinImage, so a non-image
                                // item in Items throws InvalidCastException here.
                                foreach (IRendaLinImage image in dragParam.Items)
                                {
                                    string libraryId = image.LibraryId;
                                    // With several items the script is never consulted, and each
                                    // image is only added or placed.
                                    if ((dragParam.Items).Count > 1)
                                    {
                                        // A missing library id, or a count of -1 from
                                        // GetMediaCount, means the image is not in the collection
                                        // yet. The placement is then queued under the image's id
                                        // and the image is added. The queued action reads the id
                                        // from the media passed to it, not from the captured
                                        // libraryId.
                                        if (string.IsNullOrEmpty(libraryId) || this.GetMediaCount(libraryId) == -1)
                                        {
                                            this._tasks.Add(image.LibraryId, new Zennevia.Modules.RendaLin.Projects.Models.TaskAction<IMedia>()
                                            {
                                                Action = m => { this.AddImageToSlide(pointReferentielContainer.X, pointReferentielContainer.Y, ((IRendaLinImage)m).LibraryId); },
                                                Param = image
                                            });

                                            ((IProject)Project).Medias.Add(image);
                                        }
                                        else
                                        {
                                            this.AddImageToSlide(pointReferentielContainer.X, pointReferentielContainer.Y, libraryId);
                                        }
                                    }
                                    else
                                    {
                                        // The script receives the drop point and the kind "image".
                                        // Its Result describes the element under that point, or is
                                        // null.
                                        IScript script = new Script { ScriptName = "nDragOver", Params = new object[] { pointReferentielContainer.X, pointReferentielContainer.Y, "image" } };
                                        WebBrowserViewModel.InvokeScript(script);

                                        // Read through dynamic, so type, OldId, NewId and
                                        // ComponentId are resolved at run time, and a missing
                                        // member throws.
                                        dynamic isInSlideContainer = script.Result;

                                        if (isInSlideContainer != null)
                                        {
                                            // Dropping on an image renderer swaps the media. The
                                            // entry found by OldId is overwritten in place with
                                            // the dropped image and keeps its position in the
                                            // collection.
                                            if (isInSlideContainer.type == "dragOverImageRenderer")
                                            {
                                                IRendaLinImage mediaDragged = (IRendaLinImage)(medias.GetMedia(isInSlideContainer.OldId.ToString()));
                                                // On sauvegarde l'index du media
                                                int index = medias.IndexOf(medias.GetMedia(isInSlideContainer.OldId.ToString()));

                                                // When IndexOf finds nothing it returns -1, and the
                                                // drop changes no media.
                                                if (index > -1)
                                                    medias[index] = image;
                                            }
                                            else
                                            {
                                                // A duplicate needs a non-empty component id,
                                                // distinct old and new ids with a non-empty old id,
                                                // and Ctrl as the only modifier. Ctrl+Shift, for
                                                // example, falls through to a normal drop.
                                                bool duplicate = !string.IsNullOrEmpty(isInSlideContainer.ComponentId.ToString())
                                                    && isInSlideContainer.OldId.ToString() != isInSlideContainer.NewId.ToString()
                                                    && !string.IsNullOrEmpty(isInSlideContainer.OldId.ToString())
                                                    && Keyboard.Modifiers == ModifierKeys.Control;
                                                if (duplicate)
                                                {
                                                    // The copy is a new image built from the dropped
                                                    // image's original path, separate from the dropped
                                                    // instance.
                                                    IRendaLinImage dImage = new RendaLinImage(image.OriginalPath);
                                                    SelectedMedia = null;

                                                    int index = medias.IndexOf(medias.GetMedia(isInSlideContainer.OldId.ToString()));

                                                    if (index > -1)
                                                    {
                                                        var prev = (medias[index] as IRendaLinImage);
                                                        // The copy takes the size of the media found at
                                                        // OldId, and AddAndResize is given that size when it
                                                        // adds the copy.
                                                        var newSize = prev.File.Properties.Image.Size;

                                                        // Queued under the copy's own library id, and placed
                                                        // with DropImage rather than AddImageToSlide.
                                                        this._tasks.Add(dImage.LibraryId, new Zennevia.Modules.RendaLin.Projects.Models.TaskAction<IMedia>()
                                                        {
                                                            Action = m => { this.DropImage(pointReferentielContainer.X, pointReferentielContainer.Y, ((IRendaLinImage)m).LibraryId); },
                                                            Param = dImage
                                                        });

                                                        ((IProject)Project).Medias.AddAndResize(dImage, newSize);
                                                    }
                                                }
                                                else
                                                {
                                                    if (string.IsNullOrEmpty(libraryId) || this.GetMediaCount(libraryId) == -1)
                                                    {
                                                        this._tasks.Add(image.LibraryId, new Zennevia.Modules.RendaLin.Projects.Models.TaskAction<IMedia>()
                                                        {
                                                            Action = m => { this.AddImageToSlide(pointReferentielContainer.X, pointReferentielContainer.Y, ((IRendaLinImage)m).LibraryId); },
                                                            Param = image
                                                        });

                                                        ((IProject)Project).Medias.Add(image);
                                                    }
                                                    else
                                                    {
                                                        // An image already in the collection is dropped
                                                        // straight onto the slide at the drop point.
                                                        this.DropImage(pointReferentielContainer.X, pointReferentielContainer.Y, libraryId);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no script result, an image already in the
                                            // collection is left as is. Only a new image is added
                                            // and queued for placement.
                                            if (string.IsNullOrEmpty(libraryId) || this.GetMediaCount(libraryId) == -1)
                                            {
                                                this._tasks.Add(image.LibraryId, new Zennevia.Modules.RendaLin.Projects.Models.TaskAction<IMedia>()
                                                {
                                                    Action = m => { this.AddImageToSlide(pointReferentielContainer.X, pointReferentielContainer.Y, ((IRendaLinImage)m).LibraryId); },
                                                    Param = image
                                                });

                                                ((IProject)Project).Medias.Add(image);
                                            }
                                        }
                                    }
                                }
                            }

                            // Runs whether or not any item was dropped.
                            IsPopupOn = false;
                        });

                return _dropCommand;
            }
            set
            {
                _dropCommand = value;
            }
        }
    }
}
