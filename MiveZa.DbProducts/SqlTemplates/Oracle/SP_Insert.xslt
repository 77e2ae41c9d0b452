<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE OR REPLACE PROCEDURE <xsl:value-of select="Name"/>_Insert(<xsl:for-each select="Columns/Column">p_<xsl:value-of select="Name"/> IN <xsl:value-of select="DataType"/><xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>)
AS
BEGIN
    INSERT INTO <xsl:value-of select="Name"/> (<xsl:for-each select="Columns/Column"><xsl:value-of select="Name"/><xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>)
    VALUES (<xsl:for-each select="Columns/Column">p_<xsl:value-of select="Name"/><xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>);
END;
</xsl:template>
</xsl:stylesheet>
