/*
 * Stores per-language film metadata rows keyed by film id and LCID, each with a copied image file
 * in the content directory. Merge inserts or updates a row, copies any new image under a fresh
 * GUID name and deletes the previous image only after saving; Get reads all languages of a film,
 * and Delete removes the rows together with their files. Each call uses its own context, disposed
 * before returning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Quabetro.Model.Contracts;


namespace Quabetro.Model.Data
{
    [Export(typeof(IFilmMetadataController))]
    internal class FilmMetadataController : Controller, IFilmMetadataController
    {
        public void Merge(int galtetecFilmId, int lcid, string title, DateTime? releaseDate, string mpaaRating, string synopsis, string imagePath, string tagLine)
        {
            using (var context = GetNewContext())
            {
                // Film id and LCID together pick the row; with no match a new row is added and
                // there is no old image to remove.
                var metadata = context.FilmMetadata.Where(x => x.GaltetecFilmId == galtetecFilmId && x.LCID == lcid)
                                               .FirstOrDefault();
                string oldImgPath = null;
                if (metadata == null)
                {
                    metadata = new FilmMetadata();
                    context.FilmMetadata.AddObject(metadata);
                }
                else
                {
                    oldImgPath = metadata.ImagePath;
                }

                metadata.LCID = lcid;
                metadata.Title = title;
                metadata.ReleaseDate = releaseDate;
                metadata.MPAARating = mpaaRating;
                metadata.Synopsis = synopsis;
                metadata.GaltetecFilmId = galtetecFilmId;
                metadata.Tagline = tagLine;

                string fileName = null;
                if (!string.IsNullOrEmpty(imagePath))
                {
                    // The copy gets a new GUID name plus the source's extension, so poster.jpg is
                    // stored as a fresh GUID followed by .jpg and never overwrites an existing
                    // file.
                    fileName = Path.Combine(AppConfiguration.GaltetecContentDirectory,
                                            Guid.NewGuid() + Path.GetExtension(imagePath));
                }
                // An empty imagePath stores null while the old image is still deleted below, so
                // passing no image clears the row's image.
                metadata.ImagePath = fileName;
                // Copied before the save; if File.Copy fails the row keeps its old image.
                if (!string.IsNullOrEmpty(fileName))
                {
                    File.Copy(imagePath, fileName);
                }
                // The old file is deleted only after the save succeeds, so the saved row never
                // points at a removed file; a failed delete is only logged.
                context.SaveChanges();
                if (oldImgPath != null)
                {
                    try
                    {
                        File.Delete(oldImgPath);
                    }
                    catch (Exception e)
                    {
                        Logger.TraceError("Could not delete {0} -- {1}", oldImgPath, e);
                    }
                }
            }
        }

        public IEnumerable<IFilmMetadata> Get(int galtetecFilmId)
        {
            // A film id of -1 returns an empty array without opening a context.
            if (galtetecFilmId == -1)
            {
                return new IFilmMetadata[0];
            }
            using (var context = GetNewContext())
            {
                // ToArray reads the rows before the context is disposed.
                return context.FilmMetadata.Where(x => x.GaltetecFilmId == galtetecFilmId).ToArray();
            }
        }

        public void Delete(int galtetecFilmId)
        {
            using (var context = GetNewContext())
            {
                // Every language's row of the film goes, each with its image.
                foreach (var metadata in context.FilmMetadata.Where(x => x.GaltetecFilmId == galtetecFilmId).ToArray())
                {
                    // The File.Exists check lets a row whose image is already gone be deleted
                    // without error.
                    if (!string.IsNullOrEmpty(metadata.ImagePath) && File.Exists(metadata.ImagePath))
                    {
                        File.Delete(metadata.ImagePath);
                    }
                    context.DeleteObject(metadata);
                }
                context.SaveChanges();
            }
        }
    }
}
