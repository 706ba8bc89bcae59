/*
 * Exposes the date a photo was taken as a nullable DateTime.
 */
using System;

namespace Zennevia.IO
{
    public interface IPhotoProperty
    {
        DateTime? DateTaken { get; }
    }
}
