/*
 * Exposes OPC package signing and signature checking to native callers through pointer-taking
 * methods that return integer status codes, and keeps the outcome of the last check in instance
 * fields. Init copies the certificate-dialog title and message and registers a console trace
 * listener, which Dispose removes again. GetCertificate and ValidatePackageSignature open a
 * package read-only, verify its digital signatures and record validity, signer certificate and
 * chain status. Callers then read those results through GetSignatureValid, GetValidationFlag and
 * CheckCertificateExists. CertSelect and CertSelectAndStore let the user pick a currently valid
 * certificate with a private key from the current user's personal store and keep it as the signing
 * certificate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Security.Cryptography.X509Certificates;


public partial class ManagedDigitalSignatureRef : MarshalByRefObject, IDisposable
{
	/// <summary>
	/// Console trace listener registered by Init and detached by Dispose; it stays null when only
	/// the parameterless constructor runs and Init is never called.
	/// </summary>
	private System.Diagnostics.TextWriterTraceListener mListener;
	
	/// <summary>
	/// Signer certificate of the last signature visited by GetCertificate, cleared to null for an
	/// unsigned package; DisplayExistingCertificate shows it and CheckCertificateExists tests it.
	/// </summary>
	private X509Certificate2    m_Certificate;
    /// <summary>
    /// Certificate the user picked in CertSelect or CertSelectAndStore; only the first entry of the
    /// dialog's selection is kept.
    /// </summary>
    private X509Certificate2    m_SigningCertificate;
    /// <summary>
    /// Simple name of the signer, taken from m_Certificate in GetCertificate.
    /// </summary>
    private string              m_subjectName;
    /// <summary>
    /// Title and message passed to the certificate selection dialog, copied from native strings in
    /// Init; both stay null until Init runs.
    /// </summary>
    private string              m_title;
    private string              m_msg;
    /// <summary>
    /// Certificate chain result: 0 when the chain had no errors, a bit mask from
    /// _processValidationErrorFlag otherwise, -3 when the signer is not an X509Certificate2, and -7
    /// after an exception in GetCertificate.
    /// </summary>
    private int                 m_validationFlag;
    /// <summary>
    /// True only when the most recent check verified every signature it visited and, in
    /// GetCertificate, also found no unsigned parts; SetSignatureValid lets the caller override it.
    /// </summary>
    private bool                m_signatureValid;


    /// <summary>
    /// Same as the parameterless constructor followed by a call to Init with both native strings.
    /// </summary>
    public unsafe ManagedDigitalSignatureRef(char *title, char *msg)
    {
        Init(title, msg);
    }
    /// <summary>
    /// Leaves title, message and trace listener unset, so the selection dialogs receive null text
    /// until Init is called.
    /// </summary>
    public ManagedDigitalSignatureRef()
    {
		
    }

    public unsafe void Init(char *title, char *msg)
    {
    	// Registers a listener that writes every Trace line to standard output; AutoFlush pushes
    	// each line out at once, and AutoFlush and Indent are shared Trace settings, not
    	// per-instance ones.
    	mListener = new System.Diagnostics.TextWriterTraceListener(Console.Out);
	 	System.Diagnostics.Trace.Listeners.Add(mListener);
    	System.Diagnostics.Trace.AutoFlush = true;
		System.Diagnostics.Trace.Indent();
		System.Diagnostics.Trace.WriteLine("wPackage constructor");
        // new string(char*) copies characters up to the first null character, so both pointers
        // must point to null-terminated UTF-16 text.
        m_title = new string(title);
        m_msg = new string(msg);
        m_signatureValid = false;
        
    }
    
    /// <summary>
    /// Detaches this instance's listener from the shared Trace listener collection; reached through
    /// Dispose(true).
    /// </summary>
    private void disposeTrace()
    {
    	System.Diagnostics.Trace.Listeners.Remove(mListener);
    } 

    // Call this from an unmanaged DLL
    public unsafe int SignPackage(char *zfilename, HWND__* parentHwnd, bool resign)
    {
        Trace.WriteLine("Opening Package");
        string filename = new string(zfilename);
        ZipPackage package = null;

        // Package.Open with only a mode opens the file for reading and writing. A missing, locked
        // or invalid file ends here with -4, and so does a package that fails the ZipPackage cast.
        try
        {
            package = (ZipPackage)Package.Open(filename, FileMode.Open);
        }
        catch (Exception e)
        {
            if (package != null)
            {
				Trace.WriteLine("Exception: closing package");
                package.Close();
            }
			
			Trace.WriteLine("Exception: " + e.Message);
			return -4;
        }
        // err carries the status from SignAllParts, which receives the parent window handle and
        // resign flag unchanged; only a 0 result makes the changes get flushed before closing.
        int err = 0;
		try
        {
			Trace.WriteLine("Signing all parts of package");
            err = SignAllParts(package, parentHwnd, resign);
            if (err == 0)
            {
                package.Flush();
            }
        }
		catch (Exception)
		{
			// Any exception while signing or flushing closes the package and returns -5 in place
			// of the signing status.
			Trace.WriteLine("Exception signing document!");
			package.Close();
			return -5;
		}
			
        Trace.WriteLine("Done, closing Package");
        package.Close();
        return err;
    }

    // Call this from an unmanaged DLL
    public unsafe int ValidatePackageSignature(char *zfilename)
    {
        // Returns -4 when the package cannot be opened, -8 when it is unsigned or has no
        // signatures, -5 on an exception while checking, and 0 once the signatures were examined;
        // the verification outcome itself is left in m_signatureValid.
        string filename = new string(zfilename);
        ZipPackage package = null;
        // Opened read-only so checking never modifies the file; the ZipPackage cast throws for any
        // other package type, and that is reported as -4 as well.
        try
        {
			Trace.WriteLine("ValidatePackageSignature, opening package");
            package = (ZipPackage)Package.Open(filename, FileMode.Open, FileAccess.Read);

            if (package == null)
            {
                return -4;
            }
        }
        catch (Exception)
        {
            return -4;
        }

        try
        {
            PackageDigitalSignatureManager manager = new PackageDigitalSignatureManager(package);
			Trace.WriteLine("Checking if signed");
            bool isOk = manager.IsSigned;
            // An unsigned package returns -8, the same code as an empty signature list below.
            if (!isOk)
            {
                package.Close();
                return -8;
            }
        
			Trace.WriteLine("Getting signature");
            var signatures = manager.Signatures;
            if (null != signatures  &&  signatures.Count > 0)
            {
                // Signatures are verified in order: each success sets the flag, while the first
                // failure clears it and stops the loop, so afterwards the flag is true only if all
                // verified. Example: with three signatures where the second fails, the flag ends
                // false and the third is never checked.
                foreach( PackageDigitalSignature signature in signatures)
                {
					Trace.WriteLine("Verifying signature");
                    VerifyResult result = signature.Verify();
                    if (result != VerifyResult.Success)
                    {
						Trace.WriteLine("Verify signature FAILED!");
                        m_signatureValid = false;
                        break;
                    }
                    else
                        m_signatureValid = true;
                }

				Trace.WriteLine("Validation done, closing package");
                package.Close();

                Trace.WriteLine("All OK, returning");
                // Returns 0 whether or not verification passed, so the caller reads
                // GetSignatureValid for the outcome.
                return 0;
            }
            else
            {
                package.Close();
                return -8;
            }
        }
        
        catch (Exception )
        {
            package.Close();
            Trace.WriteLine("Error");
            return -5;
        }
    }
    
    //Call this from an unmanaged DLL
    public int DisplayCertificate(X509Certificate2 cert)
    {
        Trace.WriteLine("Displaying certificate");
        if (cert != null)
        {
            X509Certificate2UI.DisplayCertificate(cert);
            return 0;
        }
        return -4;
    }
    
    //Call this from an unmanaged DLL
    public unsafe int DisplayExistingCertificate(HWND__* parentHwnd)
    {
        Trace.WriteLine("Displaying certificate");
        if (m_Certificate != null)
        {
            IntPtr parent = new IntPtr(parentHwnd);
            X509Certificate2UI.DisplayCertificate(m_Certificate, parent);
            return 0;
        }
        return -4;
    }
        
    //Call this from an unmanaged DLL
    public unsafe int GetCertificate(char *zfilename)
    {
    	
    	// Constant true that m_signatureValid is compared with below, so the part-coverage check
    	// runs only for a signature that verified.
    	bool v = true;
        // Returns -4 when the package cannot be opened, -8 when it is unsigned, -3 when the
        // signature list is empty, -5 on an exception, -7 when a signature fails to verify, and
        // otherwise 0. Validity, signer certificate, subject name and chain status are left in the
        // fields for the getters.
        string filename = new string(zfilename);
        ZipPackage package = null;
        try
        {
			Trace.WriteLine("GetCertificate, opening package");
            package = (ZipPackage)Package.Open(filename, FileMode.Open, FileAccess.Read);

            if (package == null)
            {
				Trace.WriteLine("ZipPackage returned null");
                return -4;
            }
        }
        catch (Exception ee)
        {
        	if (package != null )
            {
				Trace.WriteLine("ZipPackage exception: closing package");
                package.Close();
            }
            Trace.WriteLine("ZipPackage exception " + ee.Message);
            return -4;
        }

        int err = 0;
        try
        {
            // Counts all parts only for the trace output below; the coverage decision itself is
            // made by HasUnsignedParts.
            int partCount = 0;
            IEnumerator<PackagePart> pe1 = package.GetParts().GetEnumerator();
            if (pe1.MoveNext())
            {
                do
                {
                    partCount++;
                } while (pe1.MoveNext());
            }
            PackageDigitalSignatureManager manager = new PackageDigitalSignatureManager(package);
			Trace.WriteLine("Checking if signed");
            bool isOk = manager.IsSigned;
            if (!isOk)
            {
            	package.Close();
				// An unsigned package also clears m_Certificate, so CheckCertificateExists reports
				// false afterwards.
				m_signatureValid = false;
                m_Certificate = null;
                return -8;
            }
        
			Trace.WriteLine("Getting signature");
            var signatures = manager.Signatures;
            if (null != signatures  &&  signatures.Count > 0)
            {
                // For each signature: verify it, check part coverage if it verified, then record
                // its signer and chain status. The loop stops after the first signature found
                // invalid, so the fields describe that signature, or the last one when all pass.
                foreach( PackageDigitalSignature signature in signatures)
                {
					Trace.WriteLine("Verifying signature");
                    VerifyResult result = signature.Verify();
                    if (result != VerifyResult.Success)
                    {
						Trace.WriteLine("Verify signature FAILED!");
                        // This -7 reaches the caller, because the loop breaks right after this
                        // signature's certificate has been recorded.
                        err = -7;
                        m_signatureValid = false;
                    }
                    
                    
                    else
                        m_signatureValid = true;
                        
                    // A verified signature that leaves parts uncovered is marked invalid, but err
                    // stays 0, so only GetSignatureValid shows that case.
                    if (m_signatureValid == v)
                    {
                    	// First check to see that the Signed element count.  A fraudulently signed
                    	// file may only have a few parts signed by the tester as a valid signer
                    	int signedCount;
                    	signedCount = signature.SignedParts.Count;
                    	Trace.WriteLine("Checking part count: total="+partCount);
                    	Trace.WriteLine("Checking part count: signed="+signedCount);
                    	
                    	// The signature's own parts (origin, signature and certificate parts) and the
                    	// relationship parts are not listed as signed parts.  Every other part must be,
                    	// so any part added after signing invalidates the signature.
                    	if (HasUnsignedParts(package, manager, signature))
                    	  m_signatureValid = false;
                    }
                    
                    
                    // this call causes an exception if called when not
                    // validated:
					Trace.WriteLine("Getting certificate");
                    // If reading the signer throws, the catch below returns -5 and marks the
                    // signature invalid.
                    X509Certificate cert = signature.Signer;
                    X509Certificate2 crt2 = cert as X509Certificate2;
                                           
                    // Stored before the null test, so a signer that is not an X509Certificate2
                    // leaves m_Certificate null.
                    m_Certificate = crt2;
                    if( crt2 != null )
                    {
                        // Passing false asks for the subject's name, not the issuer's.
                        m_subjectName = crt2.GetNameInfo(X509NameType.SimpleName, false);

                        // Verify the certificate if it is valid.
						Trace.WriteLine("Verifying certificate");
                        Enum status =  null;
                        // VerifyCertificate returns the certificate's combined
                        // X509ChainStatusFlags; Equals on the boxed value is true only for
                        // NoError, which is zero.
                        status = PackageDigitalSignatureManager.VerifyCertificate(m_Certificate);
                        if( !status.Equals(X509ChainStatusFlags.NoError) )
                        {
                            Trace.WriteLine("Got Validation, ERROR, calling processValidationErrotFlag");
                            m_validationFlag = _processValidationErrorFlag(status);
                        }
                        else
                        {
                            Trace.WriteLine("Everything OK!");
                            m_validationFlag = 0;
                        }
                    }
                    else
                    {
                        // -3 marks a signer that is not an X509Certificate2, for which no chain
                        // status can be taken.
                        m_validationFlag = -3;
                    }

                    if (!m_signatureValid)
                        break;
    
                }

				Trace.WriteLine("Done, closing package");
                package.Close();

                Trace.WriteLine("Returning");
                return err;
            }
            else 
            {
                package.Close();
                return -3;
            }
        }
        catch (Exception e)
        {
            package.Close();
            Trace.WriteLine("Error getting signature/certificate: " + e.Message);
            // After an exception the chain flag becomes -7 and the signature invalid, while
            // m_Certificate keeps whatever the loop last stored.
            m_validationFlag = -7;
            m_signatureValid = false;
            return -5;
        }
    }
    
    
    /// <summary>
    /// Returns true when some non-relationship part of the package is neither signed by the given
    /// signature nor part of the signing data. The covered list holds the signed parts, the
    /// signature origin, every signature part and the internal targets of each signature part's
    /// relationships, such as a certificate part. Example: a /docProps/custom.xml part added after
    /// signing is in neither list, so the result is true.
    /// </summary>
    private static bool HasUnsignedParts(Package package, PackageDigitalSignatureManager manager, PackageDigitalSignature signature)
    {
        List<Uri> covered = new List<Uri>(signature.SignedParts);
        covered.Add(manager.SignatureOrigin);
        foreach (PackageDigitalSignature s in manager.Signatures)
        {
            covered.Add(s.SignaturePart.Uri);
            foreach (PackageRelationship r in s.SignaturePart.GetRelationships())
            {
                // External targets are not package parts, and relative targets must be resolved
                // against the signature part's URI before they can be compared with part URIs.
                if (r.TargetMode == TargetMode.Internal)
                    covered.Add(PackUriHelper.ResolvePartUri(s.SignaturePart.Uri, r.TargetUri));
            }
        }
        foreach (PackagePart part in package.GetParts())
        {
            // Relationship parts are ignored, so adding or changing a relationship part alone
            // never makes the result true.
            if (PackUriHelper.IsRelationshipPartUri(part.Uri))
                continue;
            bool found = false;
            // The covered list is searched linearly for every part, so the cost grows with the
            // number of parts times the number of covered entries.
            foreach (Uri u in covered)
            {
                // ComparePartUri treats equivalent pack URIs as equal, so the match does not
                // depend on plain string equality.
                if (PackUriHelper.ComparePartUri(u, part.Uri) == 0)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // Stops at the first uncovered part, so only that one is traced.
                Trace.WriteLine("Unsigned part: " + part.Uri);
                return true;
            }
        }
        return false;
    }

    // Access to internal results
    public int GetValidationFlag()
    {
        return m_validationFlag;
    }
    
    public bool CheckCertificateExists()
    {
        // True when the last GetCertificate call stored a signer certificate.
        bool value = m_Certificate == null ? false : true;
        return value;
    }
    
    public bool GetSignatureValid()
    {
        return m_signatureValid;
    }
     public void SetSignatureValid(bool bSignatureValid)
    {
        // Overrides the stored validity; the next ValidatePackageSignature or GetCertificate call
        // sets it again.
        m_signatureValid = bSignatureValid;
    }
    /// <summary>
    /// Shows one certificate dialog per signature, one after another and owned by the given window,
    /// without verifying any signature. Returns -4 when the package cannot be opened, -3 when it
    /// has no signatures, -5 on an exception and 0 otherwise.
    /// </summary>
    public unsafe int DisplayPackageCertificate(char *zfilename, HWND__* parentHwnd)
    {
        string filename = new string(zfilename);
        ZipPackage package = null;
        try
        {
			Trace.WriteLine("DisplayPackageCertificate, opening package");
            package = (ZipPackage)Package.Open(filename, FileMode.Open, FileAccess.Read);

            if (package == null)
            {
				Trace.WriteLine("ZipPackage returned -1");
                return -4;
            }
        }
        catch (Exception ee)
        {
            Trace.WriteLine("ZipPackage exception " + ee.Message);
            return -4;
        }

        try
        {
            PackageDigitalSignatureManager manager = new PackageDigitalSignatureManager(package);
            var signs = manager.Signatures;

            if (null != signs  &&  signs.Count > 0)
            {
				Trace.WriteLine("Iterating signatures (should be only 1)");
                foreach( PackageDigitalSignature signature in signs)
                {
					Trace.WriteLine("Displaying certificate");
                    X509Certificate cert = signature.Signer;
                    X509Certificate2 crt2 = cert as X509Certificate2;
					IntPtr parent = new IntPtr(parentHwnd);
                    X509Certificate2UI.DisplayCertificate(crt2, parent);
				
                }

				Trace.WriteLine("Done, closing package");
                package.Close();

                Trace.WriteLine("Returning");
                return 0;
            }
            else
            {
                package.Close();
                return -3;
            }
        }
        catch (Exception)
        {
            package.Close();
            Trace.WriteLine("Error");
            return -5;
        }
    }

    /// <summary>
    /// Lets the user pick one certificate from the current user's personal store and returns it, or
    /// null, writing a status to *pError. The codes are 0 on success, -4 when the store cannot be
    /// opened, -3 when no certificate is currently valid and has a private key, -1 when the dialog
    /// returns nothing, and -5 on an exception. pError must point to writable memory.
    /// </summary>
    public unsafe X509Certificate2 CertSelect(int *pError, HWND__* parentHwnd)
    {
        X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        X509Certificate2 cert = null;
        try
        {
            // OpenExistingOnly makes the open fail instead of creating a missing store; with no
            // other flag the store is opened read-only.
            store.Open(OpenFlags.OpenExistingOnly);
        }
        catch (Exception)
        {
            Console.WriteLine("Could not open MY certificate store.");
            *pError = -4;
            return null;
        }

        try
        {
            if (store.Certificates != null  && store.Certificates.Count > 0)
            {
                DateTime current = DateTime.Now;
                // FindByTimeValid keeps certificates whose validity period contains the current
                // local time; validOnly false means no chain check happens at this stage. Example:
                // a certificate that expired yesterday is dropped here.
                X509Certificate2Collection collections = store.Certificates.Find(X509FindType.FindByTimeValid, current, false);
                if (collections != null && collections.Count > 0)
                {
					Trace.WriteLine("Checking certificates for private key");
                    X509Certificate2Collection checkedCollection = new X509Certificate2Collection();
                    foreach(var cc in collections)
                    {
                        // Only certificates with a private key can produce a signature, so the
                        // others never reach the dialog.
                        if (cc.HasPrivateKey)
                        {
							Trace.WriteLine("Adding certificate to checkedCollection");
                            checkedCollection.Add(cc);
                        }
                    }
                    if (checkedCollection.Count == 0)
                    {
						Trace.WriteLine("No valid checked certificates");
                        *pError = -3;
                        store.Close();
                        return null;
                    }
                    else
                    {
                        IntPtr parent = new IntPtr(parentHwnd);
                        // SingleSelection limits the dialog to one choice; the parent handle makes
                        // the caller's window its owner, and m_title and m_msg supply its title
                        // and message.
                        X509Certificate2Collection scollections = X509Certificate2UI.SelectFromCollection(checkedCollection,
                                        m_title, m_msg,
                                        X509SelectionFlag.SingleSelection, parent);
                        if (scollections != null && scollections.Count > 0)
                        {
                            Console.WriteLine("Number of certificates: {0}{1}", scollections.Count, Environment.NewLine);
                            foreach(X509Certificate2 x509 in scollections)
                            {
                                // Takes the first, and with single selection the only,
                                // certificate, keeping it as the signing certificate as well as
                                // returning it.
                                cert = x509;
                                m_SigningCertificate = cert;
                                break;
                            }

                            store.Close();
                            *pError = 0;
                            return cert;
                        }
                        else
                        {
                            *pError = -1; // dialog returned no certs
                            store.Close();
                            return null;
                        }
                    }
                }
                else
                {
                    *pError = -3;
                    store.Close();
                    return null;
                }
            }

            else
            {
                *pError = -3; // no certificates found
                store.Close();
                return null;
            }
        }
        catch (Exception)
        {
            store.Close();
            Trace.WriteLine("Error");
            *pError = -5;
            return null;
        }
    }

    /// <summary>
    /// Runs the same filtering and selection dialog as CertSelect but only stores the choice in
    /// m_SigningCertificate. It returns the status itself, with 0, -1, -3, -4 and -5 meaning the
    /// same as in CertSelect.
    /// </summary>
    public unsafe int CertSelectAndStore(HWND__* parentHwnd)
    {
        X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        try
        {
            store.Open(OpenFlags.OpenExistingOnly);
        }
        catch (Exception)
        {
            Console.WriteLine("Could not open MY certificate store.");
            return -4;
        }

        try
        {
            if (store.Certificates != null  && store.Certificates.Count > 0)
            {
                DateTime current = DateTime.Now;
                X509Certificate2Collection collections = store.Certificates.Find(X509FindType.FindByTimeValid, current, false);
                if (collections != null && collections.Count > 0)
                {
                    Trace.WriteLine("Checking certificates for private key");
                    X509Certificate2Collection checkedCollection = new X509Certificate2Collection();
                    foreach(var cc in collections)
                    {
                        if (cc.HasPrivateKey)
                        {
                            Trace.WriteLine("Adding certificate to checkedCollection");
                            checkedCollection.Add(cc);
                        }
                    }
                    if (checkedCollection.Count == 0)
                    {
                        Trace.WriteLine("No valid checked certificates");
                        store.Close();
                        return -3; // no certs selected
                    }
                    else
                    {
                    IntPtr parent = new IntPtr(parentHwnd);
                    X509Certificate2Collection scollections = X509Certificate2UI.SelectFromCollection(checkedCollection,
                                    m_title, m_msg,
                                    X509SelectionFlag.SingleSelection, parent);
                    if (scollections != null && scollections.Count > 0)
                    {
                        Console.WriteLine("Number of certificates: {0}{1}", scollections.Count, Environment.NewLine);
                        foreach(X509Certificate2 x509 in scollections)
                        {
                            m_SigningCertificate = x509;
                            break;
                        }

                        store.Close();
                        return 0;
                    }
                    else
                    {
                        store.Close();
                        return -1; // dialog returned no certs
                    }
               }
            }
                else
                {
                    store.Close();
                    return -3;
                }
            }
            else
            {
                store.Close();
                return -3;
            }               
        }
        catch (Exception)
        {
            store.Close();
            Trace.WriteLine("Error");
            return -5;
        }
    }

    /// <summary>
    /// Returns how many certificates the current user's personal store holds, whatever their
    /// validity or private key. A result of 0 covers an empty store, a store that cannot be opened
    /// and an exception alike.
    /// </summary>
    public int CertCheck()
    {
        X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        try
        {
            store.Open(OpenFlags.OpenExistingOnly);
        }
        catch (Exception)
        {
            Console.WriteLine("Exception opening X509Store (My store).");
            return 0;
        }
        try
        {
            int foundCerts = 0;
            if (store.Certificates != null  && store.Certificates.Count > 0)
            {
                foundCerts = store.Certificates.Count;
            }
            store.Close();
            return foundCerts;
        }
        catch (Exception)
        {
            store.Close();
            return 0;
        }
    }
    
    
    /// <summary>
    /// Translates chain status bits into this class's own bit layout, one bit per flag tested,
    /// stores the result in m_validationFlag and returns it; flags not tested here add nothing.
    /// Example: UntrustedRoot together with Revoked gives 0x1 | 0x10 = 0x11, that is 17.
    /// </summary>
    public int _processValidationErrorFlag(Enum flags)
    {
        int error = 0;

        // GetCertificate passes the value returned by VerifyCertificate, which is an
        // X509ChainStatusFlags.
        X509ChainStatusFlags flag = (X509ChainStatusFlags) flags;

        if ((flag & X509ChainStatusFlags.UntrustedRoot) != 0)
        {
            Trace.WriteLine("Untrusted root");
            // Each test is independent, so several bits can be set at once, and the order of the
            // tests does not change the result.
            error |= 1;
        }
        if ((flag & X509ChainStatusFlags.PartialChain) != 0)
        {Trace.WriteLine("Partial chain");
            error |= 2;
        }
        if ((flag & X509ChainStatusFlags.NotTimeValid) != 0)
        {
            error |= 4;
            Trace.WriteLine("NotTimeValid");
        }
        if ((flag & X509ChainStatusFlags.NotTimeNested) != 0)
        {
            error |= 8;
            Trace.WriteLine("NotTimeNested");
        }
        if ((flag & X509ChainStatusFlags.Revoked) != 0)
        {
            error |= 0x10;
            Trace.WriteLine("Revoked");
        }
        if ((flag & X509ChainStatusFlags.NotSignatureValid) != 0)
        {
            error |= 0x20;
            Trace.WriteLine("NotSignatureValid");
        }
        if ((flag & X509ChainStatusFlags.NotValidForUsage) != 0)
        {
            error |= 0x40;
            Trace.WriteLine("NotValidForUsage");
        }
        if ((flag & X509ChainStatusFlags.RevocationStatusUnknown) != 0)
        {
            error |= 0x80;
            Trace.WriteLine("RevocationStatusUnknown");
        }
        if ((flag & X509ChainStatusFlags.Cyclic) != 0)
        {
            error |= 0x100;
            Trace.WriteLine("Cyclic");
        }
        if ((flag & X509ChainStatusFlags.InvalidExtension) != 0)
        {
            error |= 0x200;
            Trace.WriteLine("InvalidExtension");
        }
        if ((flag & X509ChainStatusFlags.InvalidPolicyConstraints) != 0)
        {
            error |= 0x400;
            Trace.WriteLine("InvalidPolicyConstraints");
        }
        if ((flag & X509ChainStatusFlags.InvalidBasicConstraints) != 0)
        {
            error |= 0x800;
            Trace.WriteLine("InvalidBasicConstraints");
        }
        if ((flag & X509ChainStatusFlags.InvalidNameConstraints) != 0)
        {
            error |= 0x1000;
            Trace.WriteLine("InvalidNameConstraints");
        }
        if ((flag & X509ChainStatusFlags.HasNotSupportedNameConstraint) != 0)
        {
            error |= 0x2000;
            Trace.WriteLine("HasNotSupportedNameConstraint");
        }
        if ((flag & X509ChainStatusFlags.HasNotDefinedNameConstraint) != 0)
        {
            error |= 0x4000;
            Trace.WriteLine("HasNotDefinedNameConstraint");
        }
        if ((flag & X509ChainStatusFlags.HasNotPermittedNameConstraint) != 0)
        {
            error |= 0x8000;
            Trace.WriteLine("HasNotPermittedNameConstraint");
        }
        if ((flag & X509ChainStatusFlags.HasExcludedNameConstraint) != 0)
        {
            error |= 0x10000;
            Trace.WriteLine("HasExcludedNameConstraint");
        }
        if ((flag & X509ChainStatusFlags.CtlNotTimeValid) != 0)
        {
            error |= 0x20000;
            Trace.WriteLine("CtlNotTimeValid");
        }
        if ((flag & X509ChainStatusFlags.CtlNotSignatureValid) != 0)
        {
            error |= 0x40000;
            Trace.WriteLine("CtlNotSignatureValid");
        }
        if ((flag & X509ChainStatusFlags.CtlNotValidForUsage) != 0)
        {
            error |= 0x80000;
            Trace.WriteLine("CtlNotValidForUsage");
        }
        if ((flag & X509ChainStatusFlags.OfflineRevocation) != 0)
        {
            error |= 0x100000;
            Trace.WriteLine("OfflineRevocation");
        }
        if ((flag & X509ChainStatusFlags.NoIssuanceChainPolicy) != 0)
        {
            error |= 0x200000;
            Trace.WriteLine("NoIssuanceChainPolicy");
        }

        // Assigned here as well as by the caller in GetCertificate, so a direct call also changes
        // what GetValidationFlag reports.
        m_validationFlag = error;

        return error;
    }


    #region managed

    protected virtual void Dispose(bool disposing)
    {
        // Only the disposing path detaches the trace listener; a call with false does nothing.
        if (disposing)
        {
            disposeTrace();
        }
    }

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }
    #endregion



}
