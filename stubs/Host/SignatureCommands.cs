// The application's use of the bridge module's package digital signatures: sign, validate, read
// and show the signer's certificate, count the user's certificates.
extern alias bridge;
using System;
using System.Runtime.InteropServices;
using Module1 = bridge::Module1;

internal static unsafe partial class Commands
{
    private delegate int SignaturesCall(bridge::ManagedDigitalSignature* d, char* file);

    // Creates the signatures object the application holds, makes the call, releases it.
    private static int WithSignatures(string file, SignaturesCall call)
    {
        fixed (char* title = "Select a certificate", msg = "Sign the package with", f = file)
        {
            bridge::IDesignReviewDigitalSignatures* signatures = Module1.CreateDigitalSignatures(title, msg);
            int result = call((bridge::ManagedDigitalSignature*) signatures, f);
            Module1.ReleaseDigitalSignatures(signatures);
            return result;
        }
    }

    // sign FILE [resign]: the user picks the certificate, then every part is signed.
    public static int sign(string[] args)
    {
        return WithSignatures(args[0], (d, f) => Report("SignPackage", Module1.ReadSignatureRef((bridge::SignatureRefHandle*) d).SignPackage(f, null, args.Length > 1 && args[1] == "resign")));
    }

    // validate FILE: the result code and whether the signature is valid.
    public static int validate(string[] args)
    {
        return WithSignatures(args[0], (d, f) =>
        {
            Report("ValidatePackage", Module1.ValidatePackage(d, f));
            return Report("IsSignatureValid", Module1.IsSignatureValid(d));
        });
    }

    // certificate FILE: reads the signer's certificate and prints what the application asks of it.
    public static int certificate(string[] args)
    {
        return WithSignatures(args[0], (d, f) =>
        {
            Report("FetchCertificate", Module1.FetchCertificate(d, f));
            char* name = Module1.FetchSubjectName(d);
            Console.WriteLine("FetchSubjectName: " + new string(name));
            Marshal.FreeHGlobal(new IntPtr(name));
            Report("FetchValidationFlag", Module1.FetchValidationFlag(d));
            Report("CertificateExists", Module1.CertificateExists(d));
            return Report("IsSignatureValid", Module1.IsSignatureValid(d));
        });
    }

    // show FILE: shows the certificate that signed the package.
    public static int show(string[] args)
    {
        return WithSignatures(args[0], (d, f) => Report("ShowPackageCertificate", Module1.ShowPackageCertificate(d, f, null)));
    }

    // showexisting [FILE]: shows the certificate read from FILE (none read without one).
    public static int showexisting(string[] args)
    {
        return WithSignatures(args.Length > 0 ? args[0] : "", (d, f) =>
        {
            if (args.Length > 0)
                Report("FetchCertificate", Module1.FetchCertificate(d, f));
            return Report("ShowExistingCertificate", Module1.ShowExistingCertificate(d, null));
        });
    }

    // count: the number of certificates in the user's store.
    public static int count(string[] args)
    {
        return WithSignatures("", (d, f) => Report("CertCheck", Module1.ReadSignatureRef((bridge::SignatureRefHandle*) d).CertCheck()));
    }

    private static int Report(string name, object value)
    {
        Console.WriteLine(name + ": " + value);
        return 0;
    }
}
