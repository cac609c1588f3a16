/*
 * A form holding one details-view list of clients, rebuilt from the values of a dictionary keyed
 * by worker. A double click on the list is raised again as the form's own MouseDoubleClick, so
 * callers subscribe to the form and then read SelectedClient. That property returns the selected
 * row's first column, the address, or null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Galtebex.NetworkMonitoring
{
    /// <summary>
    /// Lists the network-monitoring clients; a double click on one is passed on as the form's
    /// MouseDoubleClick, and SelectedClient then gives that client's address.
    /// </summary>
    public class ClientListForm : Form
    {
        private ListView clientListView;

        public ClientListForm()
        {
            InitializeComponent();
        }

        public String SelectedClient
        {
            get { return clientListView.SelectedItems.Count > 0 ? clientListView.SelectedItems[0].Text : null; }
        }

        public void AddClients(Dictionary<BackgroundWorker, BackgroundWorkerData> clients)
        {
            // Cleared first, so each call replaces the rows rather than appending them.
            clientListView.Items.Clear();
            foreach (BackgroundWorkerData bwd in clients.Values)
            {
                clientListView.Items.Add(new ListViewItem(new string[] { bwd.IPAddress, bwd.Name, bwd.Connected }));
            }
        }

        private void clientListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseDoubleClick(e);
        }

        private void InitializeComponent()
        {
            this.clientListView = new ListView();
            base.SuspendLayout();
            this.clientListView.Columns.Add("Address", 100);
            this.clientListView.Columns.Add("Name", 120);
            this.clientListView.Columns.Add("Status", 120);
            this.clientListView.Dock = DockStyle.Fill;
            this.clientListView.FullRowSelect = true;
            this.clientListView.MultiSelect = false;
            this.clientListView.Name = "clientListView";
            this.clientListView.View = View.Details;
            this.clientListView.MouseDoubleClick += new MouseEventHandler(this.clientListView_MouseDoubleClick);
            base.ClientSize = new System.Drawing.Size(360, 200);
            base.Controls.Add(this.clientListView);
            base.Name = "ClientListForm";
            this.Text = "Network Monitoring Clients";
            base.ResumeLayout(false);
        }
    }
}
