// Stand-in for WindowsBase's System.IO.Packaging.PackageDigitalSignatureManager, which throws
// NotImplementedException under Mono: signs package parts with SignedXml and keeps the origin,
// signature and certificate parts with their relationships in the package. Only the members the
// bridge module (b) calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace System.IO.Packaging
{
    public sealed class PackageDigitalSignatureManager
    {
        private const string RelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/";
        internal const string SignatureType = RelationshipType + "signature";
        internal const string CertificateType = RelationshipType + "certificate";
        private readonly Package package;

        public PackageDigitalSignatureManager(Package package)
        {
            this.package = package;
            CertificateOption = CertificateEmbeddingOption.InCertificatePart;
        }

        public CertificateEmbeddingOption CertificateOption { get; set; }

        // The origin and signature parts (so their relationship parts too) sit at the package root:
        // Mono's IsRelationshipPartUri knows only /_rels/ relationship parts, and the bridge's
        // check for unsigned parts skips relationship parts by it.
        public Uri SignatureOrigin
        {
            get
            {
                foreach (PackageRelationship r in package.GetRelationshipsByType(RelationshipType + "origin"))
                    return PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), r.TargetUri);
                return new Uri("/origin.psdsor", UriKind.Relative);
            }
        }

        public bool IsSigned
        {
            get { return Signatures.Count > 0; }
        }

        public ReadOnlyCollection<PackageDigitalSignature> Signatures
        {
            get
            {
                List<PackageDigitalSignature> signatures = new List<PackageDigitalSignature>();
                Uri origin = SignatureOrigin;
                if (package.PartExists(origin))
                    foreach (PackageRelationship r in package.GetPart(origin).GetRelationshipsByType(SignatureType))
                        signatures.Add(new PackageDigitalSignature(package, package.GetPart(PackUriHelper.ResolvePartUri(origin, r.TargetUri))));
                return signatures.AsReadOnly();
            }
        }

        // Digests each part (bytes and content type) into a manifest and signs it with the
        // certificate's private key in a new signature part, which the origin part names; the
        // certificate goes into its own part or into the signature, as CertificateOption says.
        public PackageDigitalSignature Sign(IEnumerable<Uri> parts, X509Certificate certificate)
        {
            X509Certificate2 signer = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
            Uri origin = SignatureOrigin;
            if (!package.PartExists(origin))
            {
                package.CreatePart(origin, "application/vnd.openxmlformats-package.digital-signature-origin");
                package.CreateRelationship(origin, TargetMode.Internal, RelationshipType + "origin");
            }
            PackagePart signaturePart = package.CreatePart(new Uri("/" + Guid.NewGuid().ToString("N") + ".psdsxs", UriKind.Relative),
                "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml");
            package.GetPart(origin).CreateRelationship(signaturePart.Uri, TargetMode.Internal, SignatureType);

            SignedXml signedXml = new SignedXml();
            if (CertificateOption == CertificateEmbeddingOption.InCertificatePart)
            {
                Uri certificateUri = new Uri("/package/services/digital-signature/certificate/" + signer.Thumbprint + ".cer", UriKind.Relative);
                if (!package.PartExists(certificateUri))
                    using (Stream s = package.CreatePart(certificateUri, "application/vnd.openxmlformats-package.digital-signature-certificate").GetStream())
                        s.Write(signer.RawData, 0, signer.RawData.Length);
                signaturePart.CreateRelationship(certificateUri, TargetMode.Internal, CertificateType);
            }
            else if (CertificateOption == CertificateEmbeddingOption.InSignaturePart)
                signedXml.KeyInfo.AddClause(new KeyInfoX509Data(signer));

            XmlDocument document = new XmlDocument();
            XmlElement manifest = document.CreateElement("Manifest", SignedXml.XmlDsigNamespaceUrl);
            foreach (Uri uri in parts)
            {
                PackagePart part = package.GetPart(uri);
                XmlElement reference = document.CreateElement("Reference", SignedXml.XmlDsigNamespaceUrl);
                reference.SetAttribute("URI", part.Uri + "?ContentType=" + part.ContentType);
                reference.InnerText = PackageDigitalSignature.Digest(part);
                manifest.AppendChild(reference);
            }
            signedXml.AddObject(new DataObject("idPackageObject", null, null, manifest));
            signedXml.AddReference(new Reference("#idPackageObject"));
            signedXml.SigningKey = signer.PrivateKey;
            signedXml.ComputeSignature();
            using (Stream s = signaturePart.GetStream(FileMode.Create))
            using (XmlWriter w = XmlWriter.Create(s))
                signedXml.GetXml().WriteTo(w);
            return new PackageDigitalSignature(package, signaturePart);
        }

        // Removes every signature part, the certificate parts they name, the origin part and the
        // package's relationship to it.
        public void RemoveAllSignatures()
        {
            foreach (PackageDigitalSignature signature in Signatures)
            {
                foreach (PackageRelationship r in signature.SignaturePart.GetRelationshipsByType(CertificateType))
                    Delete(PackUriHelper.ResolvePartUri(signature.SignaturePart.Uri, r.TargetUri));
                Delete(signature.SignaturePart.Uri);
            }
            Delete(SignatureOrigin);
            foreach (PackageRelationship r in package.GetRelationshipsByType(RelationshipType + "origin").ToList())
                package.DeleteRelationship(r.Id);
        }

        // Mono's DeletePart leaves the part's relationship part behind: delete that first.
        private void Delete(Uri partUri)
        {
            Uri relationshipsUri = PackUriHelper.GetRelationshipPartUri(partUri);
            if (package.PartExists(relationshipsUri))
                package.DeletePart(relationshipsUri);
            if (package.PartExists(partUri))
                package.DeletePart(partUri);
        }

        // The status flags of the certificate's chain (a self-signed certificate: UntrustedRoot).
        public static X509ChainStatusFlags VerifyCertificate(X509Certificate certificate)
        {
            X509Chain chain = new X509Chain();
            chain.Build(certificate as X509Certificate2 ?? new X509Certificate2(certificate));
            X509ChainStatusFlags flags = X509ChainStatusFlags.NoError;
            foreach (X509ChainStatus status in chain.ChainStatus)
                flags |= status.Status;
            return flags;
        }
    }
}
