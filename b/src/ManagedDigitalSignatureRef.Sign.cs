using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Runtime.InteropServices;
using System.Diagnostics;


public partial class ManagedDigitalSignatureRef
{
    // Signs every part but the relationship parts with the picked certificate (asks for one when
    // none was picked); resign replaces the existing signatures.  0, or the error code.
    public unsafe int SignAllParts(ZipPackage package, HWND__* parentHwnd, bool resign)
    {
        int err = 0;
        if (m_SigningCertificate == null)
        {
            CertSelect(&err, parentHwnd);
            if (err != 0)
                return err;
        }

        PackageDigitalSignatureManager manager = new PackageDigitalSignatureManager(package);
        manager.CertificateOption = CertificateEmbeddingOption.InSignaturePart;
        if (resign)
        {
            Trace.WriteLine("Removing existing signatures");
            manager.RemoveAllSignatures();
        }

        List<Uri> parts = new List<Uri>();
        foreach (PackagePart part in package.GetParts())
        {
            if (!PackUriHelper.IsRelationshipPartUri(part.Uri))
                parts.Add(part.Uri);
        }
        Trace.WriteLine("Signing " + parts.Count + " parts");
        manager.Sign(parts, m_SigningCertificate);
        return 0;
    }

    // The signer's name as a zero-terminated string; the native caller frees it (LocalFree).
    public unsafe char* GetSubjectName()
    {
        return (char*) Marshal.StringToHGlobalUni(m_subjectName).ToPointer();
    }
}
