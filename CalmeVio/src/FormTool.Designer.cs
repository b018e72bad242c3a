namespace CalmeVio
{
    partial class FormTool
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            btn_Start = new System.Windows.Forms.Button();
            btn_Stop = new System.Windows.Forms.Button();
            richTextBox_Status = new System.Windows.Forms.RichTextBox();
            btn_Lab = new System.Windows.Forms.Button();
            btn_DoScan = new System.Windows.Forms.Button();
            btn_ReConnect = new System.Windows.Forms.Button();
            btn_Show_ReaderDemo = new System.Windows.Forms.Button();
            btn_Hide_ReaderDemo = new System.Windows.Forms.Button();
            btn_ManualDrive = new System.Windows.Forms.Button();
            btn_SaveImage = new System.Windows.Forms.Button();
            textBox_A1 = new System.Windows.Forms.TextBox();
            textBox_A2 = new System.Windows.Forms.TextBox();
            textBox_A3 = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            btn_Set = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btn_Start
            // 
            btn_Start.Location = new System.Drawing.Point(0, 0);
            btn_Start.Name = "btn_Start";
            btn_Start.Size = new System.Drawing.Size(75, 23);
            btn_Start.TabIndex = 0;
            btn_Start.Text = "Start";
            btn_Start.UseVisualStyleBackColor = true;
            btn_Start.Click += btn_Start_Click;
            // 
            // btn_Stop
            // 
            btn_Stop.Location = new System.Drawing.Point(0, 29);
            btn_Stop.Name = "btn_Stop";
            btn_Stop.Size = new System.Drawing.Size(75, 23);
            btn_Stop.TabIndex = 1;
            btn_Stop.Text = "Stop";
            btn_Stop.UseVisualStyleBackColor = true;
            btn_Stop.Click += btn_Stop_Click;
            // 
            // richTextBox_Status
            // 
            richTextBox_Status.Location = new System.Drawing.Point(12, 159);
            richTextBox_Status.Name = "richTextBox_Status";
            richTextBox_Status.Size = new System.Drawing.Size(776, 279);
            richTextBox_Status.TabIndex = 2;
            richTextBox_Status.Text = "";
            // 
            // btn_Lab
            // 
            btn_Lab.Location = new System.Drawing.Point(713, 12);
            btn_Lab.Name = "btn_Lab";
            btn_Lab.Size = new System.Drawing.Size(75, 23);
            btn_Lab.TabIndex = 3;
            btn_Lab.Text = "Lab";
            btn_Lab.UseVisualStyleBackColor = true;
            btn_Lab.Click += btn_Lab_Click;
            // 
            // btn_DoScan
            // 
            btn_DoScan.Location = new System.Drawing.Point(713, 70);
            btn_DoScan.Name = "btn_DoScan";
            btn_DoScan.Size = new System.Drawing.Size(75, 23);
            btn_DoScan.TabIndex = 4;
            btn_DoScan.Text = "DoScan";
            btn_DoScan.UseVisualStyleBackColor = true;
            btn_DoScan.Click += btn_DoScan_Click;
            // 
            // btn_ReConnect
            // 
            btn_ReConnect.Location = new System.Drawing.Point(713, 41);
            btn_ReConnect.Name = "btn_ReConnect";
            btn_ReConnect.Size = new System.Drawing.Size(75, 23);
            btn_ReConnect.TabIndex = 5;
            btn_ReConnect.Text = "ReConnect";
            btn_ReConnect.UseVisualStyleBackColor = true;
            btn_ReConnect.Click += btn_ReConnect_Click;
            // 
            // btn_Show_ReaderDemo
            // 
            btn_Show_ReaderDemo.Location = new System.Drawing.Point(440, 128);
            btn_Show_ReaderDemo.Name = "btn_Show_ReaderDemo";
            btn_Show_ReaderDemo.Size = new System.Drawing.Size(171, 23);
            btn_Show_ReaderDemo.TabIndex = 6;
            btn_Show_ReaderDemo.Text = "Отобразить ПО Regula";
            btn_Show_ReaderDemo.UseVisualStyleBackColor = true;
            btn_Show_ReaderDemo.Click += btn_Show_ReaderDemo_Click;
            // 
            // btn_Hide_ReaderDemo
            // 
            btn_Hide_ReaderDemo.Location = new System.Drawing.Point(617, 128);
            btn_Hide_ReaderDemo.Name = "btn_Hide_ReaderDemo";
            btn_Hide_ReaderDemo.Size = new System.Drawing.Size(171, 23);
            btn_Hide_ReaderDemo.TabIndex = 7;
            btn_Hide_ReaderDemo.Text = "Скрыть ПО Regula";
            btn_Hide_ReaderDemo.UseVisualStyleBackColor = true;
            btn_Hide_ReaderDemo.Click += btn_Hide_ReaderDemo_Click;
            // 
            // btn_ManualDrive
            // 
            btn_ManualDrive.Location = new System.Drawing.Point(713, 99);
            btn_ManualDrive.Name = "btn_ManualDrive";
            btn_ManualDrive.Size = new System.Drawing.Size(75, 23);
            btn_ManualDrive.TabIndex = 8;
            btn_ManualDrive.Text = "Manual";
            btn_ManualDrive.UseVisualStyleBackColor = true;
            btn_ManualDrive.Click += btn_ManualDrive_Click;
            // 
            // btn_SaveImage
            // 
            btn_SaveImage.Location = new System.Drawing.Point(12, 128);
            btn_SaveImage.Name = "btn_SaveImage";
            btn_SaveImage.Size = new System.Drawing.Size(171, 23);
            btn_SaveImage.TabIndex = 9;
            btn_SaveImage.Text = "Сохранить изображение";
            btn_SaveImage.UseVisualStyleBackColor = true;
            btn_SaveImage.Click += btn_SaveImage_Click;
            // 
            // textBox_A1
            // 
            textBox_A1.Location = new System.Drawing.Point(440, 15);
            textBox_A1.Name = "textBox_A1";
            textBox_A1.Size = new System.Drawing.Size(267, 20);
            textBox_A1.TabIndex = 10;
            // 
            // textBox_A2
            // 
            textBox_A2.Location = new System.Drawing.Point(440, 44);
            textBox_A2.Name = "textBox_A2";
            textBox_A2.Size = new System.Drawing.Size(267, 20);
            textBox_A2.TabIndex = 11;
            // 
            // textBox_A3
            // 
            textBox_A3.Location = new System.Drawing.Point(440, 72);
            textBox_A3.Name = "textBox_A3";
            textBox_A3.Size = new System.Drawing.Size(267, 20);
            textBox_A3.TabIndex = 12;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(399, 18);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(20, 13);
            label1.TabIndex = 13;
            label1.Text = "A1";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(399, 45);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(20, 13);
            label2.TabIndex = 14;
            label2.Text = "A2";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(399, 74);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(20, 13);
            label3.TabIndex = 15;
            label3.Text = "A3";
            // 
            // btn_Set
            // 
            btn_Set.Location = new System.Drawing.Point(617, 98);
            btn_Set.Name = "btn_Set";
            btn_Set.Size = new System.Drawing.Size(90, 23);
            btn_Set.TabIndex = 16;
            btn_Set.Text = "Set";
            btn_Set.UseVisualStyleBackColor = true;
            btn_Set.Click += btn_Set_Click;
            // 
            // FormTool
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(btn_Set);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(textBox_A3);
            Controls.Add(textBox_A2);
            Controls.Add(textBox_A1);
            Controls.Add(btn_SaveImage);
            Controls.Add(btn_ManualDrive);
            Controls.Add(btn_Hide_ReaderDemo);
            Controls.Add(btn_Show_ReaderDemo);
            Controls.Add(btn_ReConnect);
            Controls.Add(btn_DoScan);
            Controls.Add(btn_Lab);
            Controls.Add(richTextBox_Status);
            Controls.Add(btn_Stop);
            Controls.Add(btn_Start);
            Name = "FormTool";
            Text = "GaltedorRegula Tool";
            Load += FormTool_Load;
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Button btn_Start;
        private System.Windows.Forms.Button btn_Stop;
        private System.Windows.Forms.RichTextBox richTextBox_Status;
        private System.Windows.Forms.Button btn_Lab;
        private System.Windows.Forms.Button btn_DoScan;
        private System.Windows.Forms.Button btn_ReConnect;
        private System.Windows.Forms.Button btn_Show_ReaderDemo;
        private System.Windows.Forms.Button btn_Hide_ReaderDemo;
        private System.Windows.Forms.Button btn_ManualDrive;
        private System.Windows.Forms.Button btn_SaveImage;
        private System.Windows.Forms.TextBox textBox_A1;
        private System.Windows.Forms.TextBox textBox_A2;
        private System.Windows.Forms.TextBox textBox_A3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btn_Set;
    }
}
