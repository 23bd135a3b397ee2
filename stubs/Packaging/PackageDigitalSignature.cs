// Stand-in for WindowsBase's System.IO.Packaging.PackageDigitalSignature (Mono's manager, which
// hands these out, throws NotImplementedException): one signature part written by the
// PackageDigitalSignatureManager stand-in. Only the members the bridge module (b) calls.
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace System.IO.Packaging
{
    public class PackageDigitalSignature
    {
        private readonly Package package;
        private readonly SignedXml signedXml;
        private readonly XmlNodeList references;

        internal PackageDigitalSignature(Package package, PackagePart signaturePart)
        {
            this.package = package;
            SignaturePart = signaturePart;
            XmlDocument document = new XmlDocument { PreserveWhitespace = true };
            using (Stream s = signaturePart.GetStream(FileMode.Open, FileAccess.Read))
                document.Load(s);
            signedXml = new SignedXml(document);
            signedXml.LoadXml(document.DocumentElement);
            references = signedXml.GetIdElement(document, "idPackageObject")["Manifest", SignedXml.XmlDsigNamespaceUrl].ChildNodes;
        }

        public PackagePart SignaturePart { get; }

        public ReadOnlyCollection<Uri> SignedParts
        {
            get { return references.Cast<XmlElement>().Select(r => new Uri(Split(r)[0], UriKind.Relative)).ToList().AsReadOnly(); }
        }

        // The certificate part the signature part names, else the certificate in the signature.
        public X509Certificate Signer
        {
            get
            {
                foreach (PackageRelationship r in SignaturePart.GetRelationshipsByType(PackageDigitalSignatureManager.CertificateType))
                    using (Stream s = package.GetPart(PackUriHelper.ResolvePartUri(SignaturePart.Uri, r.TargetUri)).GetStream(FileMode.Open, FileAccess.Read))
                    {
                        MemoryStream m = new MemoryStream();
                        s.CopyTo(m);
                        return new X509Certificate2(m.ToArray());
                    }
                foreach (KeyInfoX509Data data in signedXml.KeyInfo.OfType<KeyInfoX509Data>())
                    return (X509Certificate2) data.Certificates[0];
                return null;
            }
        }

        // Checks the signature with the signer's key, then recomputes every part's digest.
        public VerifyResult Verify()
        {
            X509Certificate2 signer = (X509Certificate2) Signer;
            if (signer == null)
                return VerifyResult.CertificateRequired;
            if (!signedXml.CheckSignature(signer, true))
                return VerifyResult.InvalidSignature;
            foreach (XmlElement reference in references)
            {
                string[] uri = Split(reference);
                Uri partUri = new Uri(uri[0], UriKind.Relative);
                if (!package.PartExists(partUri))
                    return VerifyResult.ReferenceNotFound;
                PackagePart part = package.GetPart(partUri);
                // Each part is hashed with SHA-256 over its raw bytes, and the Base64 result must
                // equal the whole inner text of the reference element. WindowsBase's class instead
                // uses the digest method that each reference names and applies that reference's
                // transforms before it compares the result with the DigestValue.
                if (part.ContentType != uri[1] || Digest(part) != reference.InnerText)
                    return VerifyResult.InvalidSignature;
            }
            return VerifyResult.Success;
        }

        private static string[] Split(XmlElement reference)
        {
            return reference.GetAttribute("URI").Split(new[] { "?ContentType=" }, StringSplitOptions.None);
        }

        // SHA-256 of a part's bytes.
        internal static string Digest(PackagePart part)
        {
            using (Stream s = part.GetStream(FileMode.Open, FileAccess.Read))
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(s));
        }
    }
}
