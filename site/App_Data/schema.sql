-- The site's tables, made by start.sh when they are missing.
CREATE TABLE IF NOT EXISTS invoice (
    Invoiceno VARCHAR(64) NOT NULL PRIMARY KEY,
    invoicedate TEXT,
    PrepareFor TEXT,
    Projectname TEXT,
    Product TEXT,
    productDes TEXT,
    price TEXT,
    payamount TEXT,
    dueamount TEXT,
    sname TEXT,
    snri TEXT,
    scontactno TEXT,
    sdate TEXT,
    ssignature TEXT,
    cname TEXT,
    cnri TEXT,
    ccontactno TEXT,
    cdate TEXT,
    csignature TEXT
);

-- Invoice templates, added with SQL (see README).
CREATE TABLE IF NOT EXISTS invoicetemp (
    TempID VARCHAR(64) NOT NULL PRIMARY KEY,
    Tempname TEXT,
    ProjectName TEXT,
    ProjectDec TEXT,
    ProjectPrice INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS receipt (
    invoiceno TEXT,
    payaomount TEXT,
    dueamount TEXT,
    paydate TEXT,
    productname TEXT,
    projectname TEXT,
    signature TEXT,
    cussignature TEXT
);

CREATE TABLE IF NOT EXISTS invoiceUpload (
    invoice TEXT
);
