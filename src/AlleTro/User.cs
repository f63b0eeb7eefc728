/*
 * Keeps one process-wide User whose id is read from the PlayerPrefs key "UserId" or, when none is
 * stored, generated after an asynchronous Parse query. Generate builds the instance on its first
 * call, and the constructor loads the stored id. Without a stored id, Id stays empty until the
 * query's continuation assigns a new GUID and clears idSaved. SaveIdIfNeeded writes the id only
 * after that continuation has run; earlier calls write nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

namespace AlleTro
{
    public class User
    {
        // Fields
    
        private static User currentUser = null;
    
        private string id;
        // Volatile: the query handler sets id, then idSaved, on a worker thread.
        private volatile bool idSaved;

        private Action<Task<IEnumerable<ParseObject>>> versionsInDevelopmentReceivedEventHandler;
        
        // Constructors
    
        private User(string id)
        {
            this.id = id;
            // Starts true so nothing is written while a stored id is in use or the query is still
            // pending.
            idSaved = true;
            fetchUserId();
        }
        
        // Methods
    
        public static User Generate()
        {
            if (currentUser == null)
            {
                // Later calls return this same instance without reading the stored id again.
                currentUser = new User(string.Empty);
            }
    
            return currentUser;
        }
        
        // Properties
    
        public string Id {
            get { return id; }
        }
            
        // Helpers
        
        public void SaveIdIfNeeded()
        {
            if (!idSaved)
            {
                PlayerPrefs.SetString("UserId", id);
                PlayerPrefs.Save();
            }
        }
        
        private void fetchUserId()
        {
            // With an empty default, a missing key and a stored empty string both lead to
            // generating a new id.
            var userId = PlayerPrefs.GetString("UserId", string.Empty);
            if (string.IsNullOrEmpty(userId))
            {
                generateUserId();
            }
            else
            {
                id = userId;
            }
        }
    
        private void generateUserId()
        {
            var versionAttribute = @"androidversion";
            versionsInDevelopmentReceivedEventHandler += onVersionsInDevelopmentReceived;
            var developmentVersionsQuery = ParseObject
                .GetQuery("DevelopmentVersion")
                .WhereEqualTo(versionAttribute, Application.version)
                .WhereEqualTo("bundleid", Application.bundleIdentifier);
            
            // The continuation may run on another thread, so callers can see an empty Id for a
            // while.
            developmentVersionsQuery.FindAsync().
                ContinueWith(versionsInDevelopmentReceivedEventHandler);
        }

        private void onVersionsInDevelopmentReceived(Task<IEnumerable<ParseObject>> completedQuery)
        {
            IEnumerable<ParseObject> versionsInDevelopment = null;
            try
            {
                // A faulted or cancelled query throws when Result is read; that case is treated as
                // no matching rows.
                versionsInDevelopment = completedQuery.Result;
            }
            catch (Exception)
            {
                versionsInDevelopment = null;
            }
            // One or more matching rows give an id such as "Test_" followed by a GUID; zero rows
            // or a failed query give a plain GUID.
            id = versionsInDevelopment != null &&
                 currentVersionIsOnDevelopment(versionsInDevelopment) ?
                        "Test_" + Guid.NewGuid().ToString() :
                        Guid.NewGuid().ToString();

            // Set after id is assigned, so a thread that sees false through the volatile field
            // also sees the new id.
            idSaved = false;
        }

        private bool currentVersionIsOnDevelopment(IEnumerable<ParseObject> versionsInDevelopment)
        {
            // Returns true on the first row, since only the existence of a match matters.
            foreach (var unused in versionsInDevelopment)
            {
                return true;
            }
            return false;
        }
    }
}
