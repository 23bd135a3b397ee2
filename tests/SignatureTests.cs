/*
 * Signs, validates and reads System.IO.Packaging packages through the bridge's signature
 * functions. The certificates come from a throwaway user store that the Store class fixture builds
 * once for the class. Before any test runs, the fixture points XDG_CONFIG_HOME at its directory
 * for the whole process. WithSignatures creates a fresh signatures object for each helper call and
 * always releases it. Sign answers the modal certificate dialog through User.WhenShown, which must
 * be set up before the modal call starts. The helpers join their results into space-separated
 * strings, so each assert checks several values at once.
 */
extern alias bridge;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Module1 = bridge::Module1;

public unsafe class SignatureTests : IClassFixture<SignatureTests.Store>
{
    // A throwaway Mono user store (XDG_CONFIG_HOME) holding one self-signed certificate with its
    // key, made by openssl and certmgr; the developer's own store is left alone.
    public class Store : IDisposable
    {
        /// <summary>
        /// A unique directory per fixture, so parallel or repeated runs do not share a store.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "signature-tests-" + Guid.NewGuid().ToString("N"));

        public Store()
        {
            Directory.CreateDirectory(Dir);
            // Set before certmgr starts, so the child process inherits it and fills the same store
            // that this process reads.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
            // One chained shell command in which && stops at the first failure. It makes a key and
            // a two-day self-signed cert, exports the cert as DER, and builds a PKCS#12 file with
            // 3DES and SHA-1. It then adds the cert and imports the key into My. exec 2>&1 merges
            // stderr into the read output.
            Process p = Process.Start(new ProcessStartInfo("sh", "-c \"exec 2>&1; openssl req -x509 -newkey rsa:1024 -nodes -keyout k.pem -out c.pem -days 2 -subj '/CN=Signature Test'"
                + " && openssl x509 -in c.pem -outform DER -out c.cer && openssl pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1"
                + " -in c.pem -inkey k.pem -out k.p12 -passout pass:test && certmgr -add -c My c.cer && certmgr -importKey -c -p test My k.p12\"")
                { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardOutput = true });
            // Drains the output before waiting, so the child cannot block on a full pipe.
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // A failing command fails the fixture, and with it every test in the class.
            Assert.Equal(0, p.ExitCode);
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }

    private readonly string dir;

    public SignatureTests(Store store)
    {
        dir = store.Dir;
    }

    /// <summary>
    /// A named delegate, because a pointer type cannot be a generic argument of Action.
    /// </summary>
    private delegate void Call(bridge::ManagedDigitalSignature* d);

    // The signatures object the application holds, for one call.
    private static void WithSignatures(Call call)
    {
        fixed (char* title = "Select a certificate", msg = "Sign with")
        {
            bridge::IDesignReviewDigitalSignatures* signatures = Module1.CreateDigitalSignatures(title, msg);
            try
            {
                call((bridge::ManagedDigitalSignature*) signatures);
            }
            finally
            {
                // Releases the object even when the call throws, for example on a failed assert.
                Module1.ReleaseDigitalSignatures(signatures);
            }
        }
    }

    // Answers the dialog titled title as a user would, once it shows, and presses its accept button.
    private static void WhenShown(string title, Action<Form> answer)
    {
        User.WhenShown(title, form =>
        {
            answer(form);
            ((Button) form.AcceptButton).PerformClick();
        });
    }

    private string NewPackage(string name)
    {
        string path = Path.Combine(dir, name);
        // The package holds one text part, /doc.xml, and a package-level relationship to it, which
        // gives the signer content to sign.
        using (Package package = Package.Open(path, FileMode.Create))
        {
            PackagePart part = package.CreatePart(new Uri("/doc.xml", UriKind.Relative), "text/xml");
            using (StreamWriter w = new StreamWriter(part.GetStream()))
                w.Write("<doc/>");
            package.CreateRelationship(part.Uri, TargetMode.Internal, "http://example.com/document");
        }
        return path;
    }

    // The user picks the test certificate in the selection dialog; every part is signed.
    private static int Sign(string file, bool resign = false)
    {
        int result = 0;
        WithSignatures(d =>
        {
            WhenShown("Select a certificate", form =>
            {
                ListBox list = form.Controls.OfType<ListBox>().Single();
                // Picks the first entry whose text starts with the test certificate's common name.
                list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(t => t.StartsWith("Signature Test"));
            });
            fixed (char* f = file)
                result = Module1.ReadSignatureRef((bridge::SignatureRefHandle*) d).SignPackage(f, null, resign);
        });
        return result;
    }

    private static string Validate(string file)
    {
        string result = null;
        WithSignatures(d =>
        {
            fixed (char* f = file)
                result = Module1.ValidatePackage(d, f) + " " + Module1.IsSignatureValid(d);
        });
        return result;
    }

    // FetchCertificate, then the signer's name, validation flag, certificate exists, signature valid.
    private static string Read(string file)
    {
        string result = null;
        WithSignatures(d =>
        {
            // new string on a null char pointer gives an empty string, so a missing signer shows
            // as a double space, as in "-8  0 False False".
            fixed (char* f = file)
                result = Module1.FetchCertificate(d, f) + " " + new string(Module1.FetchSubjectName(d)) + " " + Module1.FetchValidationFlag(d) + " " + Module1.CertificateExists(d) + " " + Module1.IsSignatureValid(d);
        });
        return result;
    }

    private static void Change(string file, Action<Package> change)
    {
        using (Package package = Package.Open(file, FileMode.Open))
            change(package);
    }

    [Fact]
    public void SignedPackageValidatesAndShowsItsSigner()
    {
        string file = NewPackage("signed.dwfx");
        Assert.Equal(0, Sign(file));
        Assert.Equal("0 True", Validate(file));
        Assert.Equal("0 Signature Test 1 True True", Read(file)); // self-signed: UntrustedRoot

        string shown = null;
        WithSignatures(d =>
        {
            // Before FetchCertificate, the object holds no certificate, so it returns -4 without
            // showing a dialog.
            Assert.Equal(-4, Module1.ShowExistingCertificate(d, null));
            fixed (char* f = file)
            {
                // Each WhenShown answers one dialog, because its timer is disposed on the first
                // match; the second dialog needs a second registration.
                WhenShown("Certificate", form => shown = form.Controls.OfType<TextBox>().Single().Text);
                Assert.Equal(0, Module1.ShowPackageCertificate(d, f, null));
                Assert.Contains("Subject: CN=Signature Test", shown);
                shown = null;
                // Loads the signer's certificate into the object, which ShowExistingCertificate
                // then shows.
                Module1.FetchCertificate(d, f);
                WhenShown("Certificate", form => shown = form.Controls.OfType<TextBox>().Single().Text);
                Assert.Equal(0, Module1.ShowExistingCertificate(d, null));
                Assert.Contains("Issuer: CN=Signature Test", shown);
            }
        });
    }

    [Fact]
    public void PartChangedOrAddedAfterSigningMakesTheSignatureInvalid()
    {
        string changed = NewPackage("changed.dwfx"), added = NewPackage("added.dwfx");
        Assert.Equal(0, Sign(changed));
        Assert.Equal(0, Sign(added));
        Change(changed, p =>
        {
            // Overwrites the first byte of the signed part, so the stored hash no longer matches.
            using (Stream s = p.GetPart(new Uri("/doc.xml", UriKind.Relative)).GetStream())
                s.WriteByte((byte) 'X');
        });
        Change(added, p => p.CreatePart(new Uri("/extra.xml", UriKind.Relative), "text/xml"));

        Assert.Equal("0 False", Validate(changed));
        Assert.Equal("-7 Signature Test 1 True False", Read(changed));
        Assert.Equal("0 Signature Test 1 True False", Read(added));

        // A later valid signature leaves the earlier one's failure standing.
        Assert.Equal(0, Sign(changed));
        Assert.Equal("0 False", Validate(changed));
    }

    [Fact]
    public void UnsignedPackageHasNoSignatureOrCertificate()
    {
        string file = NewPackage("unsigned.dwfx");
        Assert.Equal("-8 False", Validate(file));
        // With no signature, FetchCertificate returns -8, the name is empty, the flag is 0, and no
        // certificate exists.
        Assert.Equal("-8  0 False False", Read(file));
    }

    [Fact]
    public void MissingFileCannotBeOpened()
    {
        string file = Path.Combine(dir, "missing.dwfx");
        Assert.Equal("-4 False", Validate(file));
        Assert.Equal("-4  0 False False", Read(file));
        WithSignatures(d =>
        {
            fixed (char* f = file)
                Assert.Equal(-4, Module1.ReadSignatureRef((bridge::SignatureRefHandle*) d).SignPackage(f, null, false));
        });
    }

    [Fact]
    public void ResignReplacesTheSignatureOfAChangedPackage()
    {
        string file = NewPackage("resigned.dwfx");
        Assert.Equal(0, Sign(file));
        Change(file, p => p.CreatePart(new Uri("/extra.xml", UriKind.Relative), "text/xml"));
        Assert.Equal(0, Sign(file, true));
        Assert.Equal("0 Signature Test 1 True True", Read(file));
        Change(file, p => Assert.Single(p.GetParts(), part => part.Uri.OriginalString.EndsWith(".psdsxs")));
    }

    [Fact]
    public void CountsTheUsersCertificates()
    {
        int count = 0;
        // The fixture imported exactly one certificate into the user's My store.
        WithSignatures(d => count = Module1.ReadSignatureRef((bridge::SignatureRefHandle*) d).CertCheck());
        Assert.Equal(1, count);
    }
}
