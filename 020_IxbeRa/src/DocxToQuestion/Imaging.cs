using System;
using System.IO;
using System.IO.Packaging;

namespace IxbeRa.DocxToQuestion
{
    /// <summary>
    /// The pictures of a .docx: a relationship id of word/document.xml is copied out of the package
    /// into ConfXml.OutPutDir\media, under the document's file name and the picture's own name.
    /// </summary>
    public class Imaging
    {
        private readonly PackagePart _documentPart;
        private readonly string _docName;

        public Imaging(PackagePart documentPart, string docxPath)
        {
            _documentPart = documentPart;
            _docName = Path.GetFileNameWithoutExtension(docxPath);
        }

        /// <summary>
        /// Saves the picture behind the relationship id and gives its file path, or null when the
        /// id names no picture of the package (a linked picture outside it).
        /// </summary>
        public string SaveImage(string relationshipId)
        {
            if (string.IsNullOrEmpty(relationshipId) || !_documentPart.RelationshipExists(relationshipId))
            {
                return null;
            }
            PackageRelationship relationship = _documentPart.GetRelationship(relationshipId);
            if (relationship.TargetMode == TargetMode.External)
            {
                return null;
            }
            Uri partUri = PackUriHelper.ResolvePartUri(_documentPart.Uri, relationship.TargetUri);
            string path = Path.Combine(Path.Combine(ConfXml.OutPutDir, "media"), _docName + "_" + Path.GetFileName(partUri.OriginalString));
            using (Stream source = _documentPart.Package.GetPart(partUri).GetStream(FileMode.Open, FileAccess.Read))
            using (Stream target = File.Create(path))
            {
                source.CopyTo(target);
            }
            return path;
        }
    }
}
